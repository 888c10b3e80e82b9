/*
 * Loads a vector font from a tab-separated text stream into a fixed table of 128 characters.
 * Import reads each line, skips comment and blank lines, and turns each coordinate field into one
 * Part. It stores the resulting Character in the slot given by the line's index field, replacing
 * any earlier entry for that slot.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using UnityEngine;

namespace CYNONIA
{
	[Serializable]
	public class FontV2
	{
		public FontV2()
		{
			this.Name = "CYNONIA.FontV2.Unnamed";
			// Slots are addressed by the line's index field, so only indices 0 to 127 can be
			// stored; slots no line fills stay null.
			this.Characters = new Character[128];
		}

		public string Name { get; protected set; }
		public Character[] Characters { get; protected set; }

		[Serializable]
		public class Character
		{
			public Character(int utf8Index, string name, string representation, Vector2[][] parts)
			{
				this.Name = name;
				this.Utf8Index = utf8Index;
				this.StringRepresentation = representation;

				this.Parts = new Part[parts.Length];

				for (int i = 0; i < parts.Length; i++)
					this.Parts[i] = new Part(parts[i]);
			}

			public string Name { get; protected set; }
			public int Utf8Index { get; protected set; }
			public string StringRepresentation { get; protected set; }
			public Part[] Parts { get; protected set; }

			[Serializable]
			public class Part
			{
				public Part(Vector2[] normaliedCoords)
				{
					this.NormalizedCoords = normaliedCoords;
				}

				public Vector2[] NormalizedCoords { get; protected set; }
			}
		}

		public void Import(Stream stream)
		{
			int comments = 0;
			int errors = 0;
			int skipped = 0;

			string line;

			// Disposing the reader also closes the passed stream.
			using (StreamReader reader = new StreamReader(stream))
				while((line = reader.ReadLine()) != null)
				{
					if (line.Trim().StartsWith("#"))
						comments++;
					else if (line.Trim().Length == 0)
						skipped++;
					else
					{
						string[] parts = line.Trim().Split(new char[] { '\t' });

						// Fields 0 to 6 hold metadata and field 7 onward hold parts, so eight
						// fields is the least that yields one part.
						if (parts.Length < 8)
						{
							errors++;
							Debug.LogWarning("Can't import line \n" + line + ".\nJumped over this line!");
							continue;
						}

						int utf8Index = System.Convert.ToInt32(parts[2]);
						string representation = parts[5];
						string name = parts[6];

						try
						{
							// Each field from index 7 on becomes one part, so a line with 9 fields
							// gives 2 parts.
							int pointsAmount = parts.Length - 7;

							Vector2[][] points = new Vector2[pointsAmount][];

							int index = 7;
							int internalIndex = 0;
							while(index < parts.Length)
							{
								// A field such as "0.5,1;0,0" yields a part with two points,
								// (0.5,1) and (0,0).
								string[] pointTexts = parts[index].Split(new char[] {';'});

								points[internalIndex] = new Vector2[pointTexts.Length];

								for (int i = 0; i < pointTexts.Length; i++)
								{
									string[] subParts = pointTexts[i].Split(',');
									// The file writes dot decimals, whatever the machine's culture.
									float x = System.Convert.ToSingle( subParts[0], System.Globalization.CultureInfo.InvariantCulture );
									float y = System.Convert.ToSingle( subParts[1], System.Globalization.CultureInfo.InvariantCulture );

									points[internalIndex][i] = new Vector2(x, y);
								}

								index++;
								internalIndex++;
							}

							// An index outside 0 to 127 throws here and ends the whole import in
							// the catch, as a parse error above does.
							this.Characters[utf8Index] = new Character(utf8Index, name, representation, points);
						}
						catch (Exception ex)
						{
							Debug.LogException(ex);
							// Returning here stops reading the remaining lines and skips the
							// summary log.
							return;
						}
					}
				}

			Debug.Log("Finished importing font ''! Skipped comments " + comments + ", empty lines " + skipped + ", errors " + errors);
		}
	}

}
