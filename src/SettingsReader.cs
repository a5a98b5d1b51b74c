/*
 * Reads typed settings from an IConfigStore: ReadString fetches each stored value as a string, and
 * every typed reader converts that text. When parsing fails, the reader returns the caller's
 * default instead. Timestamps and durations are stored as tick counts. 3D values are stored as
 * three semicolon-separated floats, colors as a packed ARGB integer, and enums by their
 * Description text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace App.Core
{
    public class SettingsReader
    {
        public string ReadString(IConfigStore store, string key)
        {
            // The stored object is cast, not converted. A null stays null, which every
            // TryParse-based reader treats as unparsable, and a non-string value throws.
            string value = (string)store.GetValue(key);
            return value;
        }
		
        public bool ReadBool(IConfigStore store, string key, bool defaultValue)
        {
            string value = ReadString(store, key);
            bool result;
            if (!bool.TryParse(value, out result)) result = defaultValue;
            return result;
        }
		
        public float ReadFloat(IConfigStore store, string key, float defaultValue)
        {
            string value = ReadString(store, key);
            float result;
            // float.TryParse uses the current culture, so the decimal separator it expects depends
            // on the machine's settings.
            if (!float.TryParse(value, out result)) result = defaultValue;
            return result;
        }
		
        public int ReadInt(IConfigStore store, string key, int defaultValue)
        {
            string value = ReadString(store, key);
            int result;
            if (!int.TryParse(value, out result)) result = defaultValue;
            return result;
        }
		
        public long ReadLong(IConfigStore store, string key, long defaultValue)
        {
            string value = ReadString(store, key);
            long result;
            if (!long.TryParse(value, out result)) result = defaultValue;
            return result;
        }
        
        public DateTime ReadDateTime(IConfigStore store, string key, DateTime defaultValue)
        {
            string value = ReadString(store, key);
            // The text is a DateTime.Ticks count, not a formatted date, and only a non-numeric
            // value falls back to the default.
            if (!long.TryParse(value, out long num)) return defaultValue;
            return new DateTime(num);
        }
        
        public TimeSpan ReadTimeSpan(IConfigStore store, string key, TimeSpan defaultValue)
        {
            string value = ReadString(store, key);
            // Like ReadDateTime, the value is a raw tick count, here for the duration.
            if (!long.TryParse(value, out long num)) return defaultValue;
            return new TimeSpan(num);
        }
        
        public Float3Value ReadPoint3D(IConfigStore store, string key, Float3Value defaultValue)
        {
            string arg = ReadString(store, key);
            try
            {
                // For example, "1;2.5;3" gives (1, 2.5, 3). A null string, a bad number or fewer
                // than three parts throws inside the try and returns the default, while parts
                // after the third are ignored.
                List<float> source = arg.Split(new char[] { ';' }).Select(float.Parse).ToList();
                return new Float3Value(source[0], source[1], source[2]);
            }
            catch (Exception) { return defaultValue; }
        }
        
        public PackedColor ReadSize3D(IConfigStore store, string key, PackedColor defaultValue)
        {
            string arg = ReadString(store, key);
            try
            {
                // Uses the same three-float format and fallback as ReadPoint3D.
                List<float> source = arg.Split(new char[] { ';' }).Select(float.Parse).ToList();
                return new PackedColor(source[0], source[1], source[2]);
            }
            catch (Exception) { return defaultValue; }
        }
		
		public Color ReadColor(IConfigStore store, string key, Color defaultValue)
		{
			string s = ReadString(store, key);
			try
			{
				int num = int.Parse(s);
				// The integer is the packed ARGB value, so -16777216 gives opaque black.
				return Color.FromArgb(num);
			}
			catch (Exception)
			{
			}
			return defaultValue;
		}
        
		public T ReadEnum<T>(IConfigStore store, string key, T defaultValue) where T : struct, IConvertible
        {
            string target = ReadString(store, key);
            // Compares the stored text with each member's Description text, not with its name.
            // GetMembers also returns non-field members, whose description comes back empty.
            MemberInfo memberInfo = typeof(T).GetMembers().FirstOrDefault(member => GetDescription(member) == target);
            T result = new T();
            // The matched member's name is what Enum.TryParse turns into the enum value.
            if (memberInfo != null) Enum.TryParse<T>(memberInfo.Name, out result);
            else result = defaultValue;
            return result;
        }

		internal static string GetDescription(MemberInfo member)
		{
			// Only attributes declared directly on the member are read, and the first
			// DescriptionAttribute found is used.
			object[] customAttributes = member.GetCustomAttributes(typeof(DescriptionAttribute), false);
			if (customAttributes != null && customAttributes.Length != 0)
			{
				return ((DescriptionAttribute)customAttributes[0]).Description;
			}
			return "";
		}
    }
	public sealed class SettingNameAttribute : Attribute
	{
		public string Name { get; private set; }
		public SettingNameAttribute(string name)
		{
			Name = name;
		}
	}
}
