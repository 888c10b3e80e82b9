/*
 * Parses a string into enum type T ignoring case, and throws when it matches no member.
 */
using System;

namespace Norvatia
{
  public class EnumUtil
  {
    public static T ParseEnum<T>(string value)
    {
      return (T) Enum.Parse(typeof(T), value, true);
    }
  }
}
