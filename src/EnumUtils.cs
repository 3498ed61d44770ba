/*
 * Returns every declared value of enum T as a typed list.
 */
using System.Collections.Generic;
using System.Linq;

public class EnumUtils
{
    public static List<T> GetValues<T>()
    {
        return System.Enum.GetValues(typeof(T)).Cast<T>().ToList();
    }
}
