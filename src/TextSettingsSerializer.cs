/*
 * Converts an ISettingsNode tree to and from text lines of the form "path=value". Nested nodes
 * turn into '/'-separated prefixes. Reading resolves each path, creating missing intermediate
 * nodes, then parses bool, int, float or Color values. Any line it cannot place or parse is
 * ignored.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Reflection;

namespace App.Core
{
	/// <summary>
	/// This is a very basic and quick-n-dirty serializer for a simple settings object.
	/// Its format is basically just a list of "Property/Name=Value" lines, similar to an INI file.
	/// </summary>
	public sealed class TextSettingsSerializer
	{
		public void SaveToFile(ISettingsNode node, string path)
		{
			File.WriteAllText(path, this.Serialize(node));
		}

		public T LoadFromFile<T>(string path) where T : ISettingsNode, new()
		{
			return this.Deserialize<T>(File.ReadAllText(path));
		}

		public string Serialize(ISettingsNode node)
		{
			StringBuilder builder = new StringBuilder();
			this.WriteNode(node, "", builder);
			return builder.ToString();
		}

		public T Deserialize<T>(string text) where T : ISettingsNode, new()
		{
			T result = Activator.CreateInstance<T>();
			// Lines are split on Environment.NewLine, so text using a different line ending
			// arrives as a single line.
			foreach (string line in text.Split(new string[]
			{
				Environment.NewLine
			}, StringSplitOptions.RemoveEmptyEntries))
			{
				this.ReadLine(result, line);
			}
			return result;
		}

		private void WriteNode(ISettingsNode node, string prefix, StringBuilder builder)
		{
			// Every readable public property is written, including ones that cannot be set back.
			foreach (PropertyInfo propertyInfo in from p in node.GetType().GetProperties()
			where p.CanRead
			select p)
			{
				this.WriteProperty(node, prefix, propertyInfo, builder);
			}
		}

		private void WriteProperty(object owner, string prefix, PropertyInfo property, StringBuilder builder)
		{
			string name = property.Name;
			object value = property.GetValue(owner);
			ISettingsNode node;
			// A nested node adds its name and '/' to the prefix, giving lines like "A/B=1".
			if ((node = (value as ISettingsNode)) != null)
			{
				this.WriteNode(node, prefix + name + "/", builder);
				return;
			}
			builder.Append(prefix + name + "=" + this.FormatValue(value) + Environment.NewLine);
		}

		private void ReadLine(object root, string line)
		{
			string[] parts = line.Split(new char[]
			{
				'='
			});
			// Exactly one '=' is required; a value that itself contains '=' splits into more parts
			// and the line is dropped.
			if (parts.Length == 2)
			{
				string path = parts[0];
				string text = parts[1];
				string propertyName;
				object target = this.ResolveTarget(path, root, out propertyName);
				PropertyInfo property = target != null ? target.GetType().GetProperty(propertyName) : null;
				if (property != null && property.CanWrite)
				{
					object value = this.ParseValue(property.PropertyType, text);
					// Null means the type is unsupported or the text did not parse, so the
					// property keeps its current value.
					if (value != null)
					{
						property.SetValue(target, value);
					}
				}
			}
		}

		/// <summary>
		/// Walks one '/' segment at a time, e.g. "A/B/C" resolves to property C on A.B. Any null
		/// node on the way is created with its parameterless constructor and stored. An unknown
		/// segment resolves to null.
		/// </summary>
		private object ResolveTarget(string path, object target, out string propertyName)
		{
			// A limit of 2 keeps the rest of the path intact; head equals path only when there is
			// no '/'.
			string head = path.Split(new char[]
			{
				'/'
			}, 2)[0];
			if (head == path)
			{
				propertyName = path;
				return target;
			}
			PropertyInfo property = target.GetType().GetProperty(head);
			if (property == null)
			{
				propertyName = null;
				return null;
			}
			object child = property.GetValue(target);
			if (child == null)
			{
				child = Activator.CreateInstance(property.PropertyType);
				property.SetValue(target, child);
			}
			// Recurses on the text after "head/", for example "B/C" from "A/B/C".
			return this.ResolveTarget(path.Substring(head.Length + 1), child, out propertyName);
		}

		private string FormatValue(object value)
		{
			if (value is Color)
			{
				return this.FormatColor((Color)value);
			}
			// Null is written as empty text, which bool, int and float parsing later reject.
			return value != null ? value.ToString() : "";
		}

		private string FormatColor(Color color)
		{
			if (!color.IsNamedColor)
			{
				// Alpha comes last here, which is why ParseValue reads parts[3] as alpha:
				// "255,0,0,128" becomes FromArgb(128, 255, 0, 0).
				return string.Format("{0},{1},{2},{3}", color.R, color.G, color.B, color.A);
			}
			return color.Name;
		}

		private object ParseValue(Type type, string text)
		{
			if (type == typeof(bool))
			{
				bool result;
				// TryParse uses the current culture, the same one ToString used when the value was
				// written.
				if (bool.TryParse(text, out result))
				{
					return result;
				}
			}
			else
			{
				if (type == typeof(int))
				{
					int intResult;
					if (int.TryParse(text, out intResult))
					{
						return intResult;
					}
				}
				else
				{
					if (type == typeof(float))
					{
						float floatResult;
						if (float.TryParse(text, out floatResult))
						{
							return floatResult;
						}
					}
					else
					{
						if (type == typeof(Color))
						{
							string[] parts = text.Split(new char[]
							{
								','
							});
							// A single part is taken as a color name.
							if (parts.Length == 1)
							{
								return Color.FromName(parts[0]);
							}
							int alpha, red, green, blue;
							if (parts.Length == 4 && int.TryParse(parts[3], out alpha) && int.TryParse(parts[0], out red) && int.TryParse(parts[1], out green) && int.TryParse(parts[2], out blue))
							{
								return Color.FromArgb(alpha, red, green, blue);
							}
						}
					}
				}
			}
			return null;
		}
	}
}
