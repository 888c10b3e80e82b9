/*
 * Dictionary of parsed JSON values with typed accessors. Has methods report whether a key holds a
 * non-null value of exactly that type. Get methods fall back to a default when the key is missing,
 * but a stored null gives a fixed result ("null", 0, false or null) rather than the default, and a
 * value of the wrong type either is converted or gives the default, depending on the method.
 */
using System.Collections.Generic;

namespace MiniJSON
{
	public class JsonDict : Dictionary<string, object>
	{

		public bool HasString(string sKey) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					return false;
				} else if(obj is string) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
		public bool HasLong(string sKey) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					return false;
				} else if(obj is long) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
		public bool HasBool(string sKey) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					return false;
				} else if(obj is bool) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
		public string GetString(string sKey) {
			return this.GetString(sKey, string.Empty);
		}
		public string GetString(string sKey, string sDefault) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					// Returns the text "null", not sDefault.
					return "null";
				} else {
					return obj.ToString();
				}
			} else {
				return sDefault;
			}
		}
		public long GetLong(string sKey) {
			return this.GetLong(sKey, 0L);
		}
		public long GetLong(string sKey, long iDefault) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					// A stored null gives 0, not iDefault.
					return 0L;
				} else if(obj is long) {
					return (long)obj;
				} else if(obj is string) {
					long result = 0L;
					// Numeric text such as "42" parses to 42; text that does not parse gives 0.
					if(long.TryParse((string)obj, out result)) {
						return result;
					} else {
						return 0L;
					}
				} else {
					if(obj is bool) {
						// true maps to 1 and false to 0.
						return (!(bool)obj) ? 0L : 1L;
					}
					// Any other type, such as a double, gives 0 rather than iDefault.
					return 0L;
				}
			} else {
				return iDefault;
			}
		}
		public bool GetBool(string sKey) {
			return this.GetBool(sKey, false);
		}
		public bool GetBool(string sKey, bool bDefault) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					return false;
				} else if(obj is bool) {
					return (bool)obj;
				} else {
					// Non-boolean values such as the string "true" give the default and are not
					// parsed.
					return bDefault;
				}
			} else {
				return bDefault;
			}
		}
		public List<T> GetList<T>(string sKey) {
			// A new empty list is made on each call, so callers may change the result.
			return this.GetList<T>(sKey, new List<T>(0));
		}
		public List<T> GetList<T>(string sKey, List<T> aDefault) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj is List<object>) {
					List<object> aList = obj as List<object>;
					return aList.ConvertAll(delegate(object e) {
						// Each element is cast to T; a boxed value must match T exactly, so a long
						// element cannot be read as int.
						return (T)e;
					});
				} else {
					return aDefault;
				}
			} else {
				return aDefault;
			}
		}
		public JsonDict GetObject(string sKey) {
			return this.GetObject(sKey, null);
		}
		public JsonDict GetObject(string sKey, JsonDict defaultObj) {
			object obj;
			if(this.TryGetValue(sKey, out obj)) {
				if(obj == null) {
					return null;
				} else if(obj is JsonDict) {
					return obj as JsonDict;
				} else {
					// A value that is present but not a JsonDict, such as a list, gives the
					// default.
					return defaultObj;
				}
			} else {
				return defaultObj;
			}
		}
	}
}
