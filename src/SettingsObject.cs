using System;
using System.Reflection;

namespace App.Core
{
	public class SettingsObject : SettingsRecordBase, IBundleHandler
	{
		/// <summary>
		/// Each public property not marked NonPersistent must carry SettingNameAttribute. The hash of
		/// its name is the record id, so changing the name leaves stored data unread. A missing
		/// record applies FallbackValue if one is present, otherwise the property keeps its value.
		/// </summary>
		public virtual void Apply(BinarySettingsReader reader)
		{
			for (int i = 0; i < GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Length; i++)
			{
				PropertyInfo property = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)[i];
				if (Attribute.GetCustomAttribute(property, typeof(NonPersistentAttribute)) == null)
				{
					SettingNameAttribute idAttribute = (SettingNameAttribute)Attribute.GetCustomAttribute(property, typeof(SettingNameAttribute));
					int id = KeyHash.Hash(idAttribute.Name);
					if (reader.SeekRecord(id, ReadMode.Optional))
					{
                        // A property type ReadValue does not support reads as null and is assigned
                        // null.
                        object value = reader.ReadValue(property.PropertyType);
						property.SetValue(this, value);
						reader.CloseRecord(id);
					}
					else
					{
						FallbackValueAttribute fallback = (FallbackValueAttribute)Attribute.GetCustomAttribute(property, typeof(FallbackValueAttribute));
						if (fallback != null)
						{
							property.SetValue(this, fallback.DefaultValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each property goes in its own record, so Apply can skip records it does not look for.
		/// </summary>
		public virtual void Handle(BinarySettingsWriter writer)
		{
			for (int i = 0; i < GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Length; i++)
			{
				PropertyInfo property = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)[i];
				if (Attribute.GetCustomAttribute(property, typeof(NonPersistentAttribute)) == null)
				{
					SettingNameAttribute idAttribute = (SettingNameAttribute)Attribute.GetCustomAttribute(property, typeof(SettingNameAttribute));
					int id = KeyHash.Hash(idAttribute.Name);
                    using (RecordScope.BeginWrite(writer, id))
                    {
                        object value = property.GetValue(this);
                        writer.WriteValue(value);
                    }
                }
			}
		}
	}
}
