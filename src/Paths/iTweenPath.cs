/*
 * A Path subtype adding no members; its constructor only calls the base.
 */
using UnityEngine;

namespace Paths
{
	public class iTweenPath : Path
	{
		public iTweenPath() : base()
		{

		}
	}
}
