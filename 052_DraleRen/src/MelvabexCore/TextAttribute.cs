using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace DraleRen.MelvabexCore
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class TextAttribute : Attribute
    {
        // Private - used to cache our information
        private static Hashtable sEnumFields = Hashtable.Synchronized(new Hashtable());
        private string mText;
        private string mFeature;
        private string mDescription;

        private static List<KeyValuePair<string, TextAttribute[]>> FillFieldInfo(FieldInfo[] fields)
        {
            List<KeyValuePair<string, TextAttribute[]>> list = new List<KeyValuePair<string, TextAttribute[]>>();
            // One entry per public field, in reflection order; fields without attributes get an
            // empty array.
            for (int i = 0; i < fields.Length; i++)
            {
                // Grab all text attributes of the field
                object[] obj = fields[i].GetCustomAttributes(typeof(TextAttribute), false);

                // Add it to the KeyValue pair
                KeyValuePair<string, TextAttribute[]> kv = new KeyValuePair<string, TextAttribute[]>(fields[i].Name, (TextAttribute[]) obj);
                list.Add(kv);
            }
            return list;
        }

        private static List<KeyValuePair<string, TextAttribute[]>> FillFieldInfo(Type type)
        {
            // GetFields returns only public fields, which for an enum are its named values.
            FieldInfo[] fields = type.GetFields();
            return FillFieldInfo(fields);
        }

        private static List<KeyValuePair<string, TextAttribute[]>> GetFieldInfo(Type type)
        {
            string key = type.ToString();
            List<KeyValuePair<string, TextAttribute[]>> se;
            // Contains and the write are not done atomically, so two threads may both build the
            // list; both results are equal, so the later write is harmless.
            if (!sEnumFields.Contains(key))
            {
                se = FillFieldInfo(type);
                sEnumFields[key] = se;
            }
            else
            {
                se = sEnumFields[key] as List<KeyValuePair<string, TextAttribute[]>>;
            }
            return se;
        }

        private static TextAttribute[] GetInformation(Enum enumeration)
        {
            Type enumType = enumeration.GetType();
            string enumText = enumeration.ToString();
            List<KeyValuePair<string, TextAttribute[]>> fi = GetFieldInfo(enumType);
            // The name match ignores case; a value with no matching field gives a default pair
            // whose array is null.
            return fi.Find(item => String.Equals(enumText, item.Key, StringComparison.OrdinalIgnoreCase)).Value;
        }
        /// <summary>
        /// Returns an array of TextAttributes based on the enumeration.
        /// </summary>
        /// <param name="enumeration">The enumeration to extract attributes from.</param>
        /// <returns>The TextAttributes.</returns>
        public static TextAttribute[] GetAttributes(Enum enumeration)
        {
            return GetInformation(enumeration);
        }
        /// <summary>
        /// This is a helper method that will determine the enumeration textual
        /// value based on the possible features (TextAttribute.Feature).
        /// </summary>
        /// <param name="enumeration">The enumeration to check.</param>
        /// <returns>The best textual value matching that work for the feature or
        /// the first available.</returns>
        public static string GetValueFromEnum(Enum enumeration)
        {
            return GetValueFromEnum(enumeration, String.Empty);
        }
        /// <summary>
        /// This is a helper method that will determine the enumeration textual
        /// value based on the possible features (TextAttribute.Feature).
        /// </summary>
        /// <param name="enumeration">The enumeration to check.</param>
        /// <param name="feature">The feature field desired.</param>
        /// <returns>The best textual value matching that work for the feature or
        /// the first available.</returns>
        public static string GetValueFromEnum(Enum enumeration, string feature)
        {
            string textVal;
            bool bFirstNonTemplateMatch = false;

            // Get the Text
            textVal = (enumeration == null) ? String.Empty : enumeration.ToString();
            // Get the custom attributes
            TextAttribute[] attributes = GetInformation(enumeration);
            // A value with no attributes falls back to its own name.
            if (attributes == null || attributes.Length == 0)
                return textVal;

            // The first attribute without a feature is the fallback; a feature match anywhere
            // wins. With an empty feature, the first featureless text returns immediately.
            for (int i = 0; i < attributes.Length; i++)
            {
                if (String.IsNullOrEmpty(attributes[i].Feature))
                {
                    if (!bFirstNonTemplateMatch)
                    {
                        textVal = attributes[i].Text;
                        // We've got nothing to look for so just spit it out now
                        if (String.IsNullOrEmpty(feature))
                            return textVal;
                        bFirstNonTemplateMatch = true;
                    }
                }
                else if (String.Equals(attributes[i].Feature, feature, StringComparison.OrdinalIgnoreCase))
                {
                    return attributes[i].Text;
                }
            }

            // Return the textVal which really just is the enumeration value if we didn't find anything
            return textVal;
        }
        /// <summary>
        /// This is a helper method that will determine the enumeration prompting text
        /// value based on the possible features (TextAttribute.Feature).
        /// </summary>
        /// <param name="enumeration">The enumeration to check.</param>
        /// <param name="feature">The feature field desired.</param>
        /// <returns>The best textual value matching that work for the feature or
        /// the first available.</returns>
        public static string GetDescriptionFromEnum(Enum enumeration, string feature)
        {
            // Unlike GetValueFromEnum, there is no name fallback here; no matching attribute gives
            // an empty string.
            string textVal = string.Empty;
            bool bFirstNonTemplateMatch = false;
            // Get the custom attributes
            TextAttribute[] attributes = GetInformation(enumeration);
            if (attributes == null || attributes.Length == 0)
                return textVal;

            for (int i = 0; i < attributes.Length; i++)
            {
                if (String.IsNullOrEmpty(attributes[i].Feature))
                {
                    if (!bFirstNonTemplateMatch)
                    {
                        textVal = attributes[i].Description;
                        // We've got nothing to look for so just spit it out now
                        if (String.IsNullOrEmpty(feature))
                            return textVal;
                        bFirstNonTemplateMatch = true;
                    }
                }
                else if (String.Equals(attributes[i].Feature, feature, StringComparison.OrdinalIgnoreCase))
                {
                    return attributes[i].Description;
                }
            }

            // Return the textVal which really just is the description if we didn't find anything
            return textVal;
        }

        /// <summary>
        /// This method will scan the enumeration for a Text Attribution with no Feature.  If one isn't found then it will
        /// return the first value whose text attribution matches text regardless of the feature assignment.
        /// </summary>
        /// <param name="enumType">The Enumuration type.</param>
        /// <param name="text">The text to scan for.</param>
        /// <returns>The enumeration matching the attribution text.</returns>
        /// <exception cref="ArgumentException">Throws if enumType is not an enumeration.</exception>
        public static Enum GetEnumFromValue(Type enumType, string text)
        {
            return GetEnumFromValue(enumType, text, String.Empty);
        }
        /// <summary>
        /// This method will scan the enumeration for a Text Attribution with a Feature.  If one isn't found then it will
        /// return the first value whose text attribution matches text with no feature assignment.
        /// </summary>
        /// <param name="enumType">The Enumuration type.</param>
        /// <param name="text">The text to scan for.</param>
        /// <param name="feature">Desired feature to be found.</param>
        /// <returns>The enumeration matching the attribution text.</returns>
        /// <exception cref="ArgumentException">Throws if enumType is not an enumeration.</exception>
        public static Enum GetEnumFromValue(Type enumType, string text, string feature)
        {
            bool bFirstNonTemplateMatch = false;
            // If no text matches, the input text itself is parsed as a value name, ignoring case;
            // Enum.Parse throws when it is not one.
            string matchedVal = text;

            if (enumType == null || enumType.IsSubclassOf(typeof(Enum)) == false)
                throw new ArgumentException("Not an enumeration", "enumType");

            List<KeyValuePair<string, TextAttribute[]>> fi = GetFieldInfo(enumType);
            foreach (var it in fi)
            {
                TextAttribute[] attrs = it.Value;
                if (attrs == null || attrs.Length == 0)
                    continue;
                for (int i = 0; i < attrs.Length; i++)
                {
                    if (!String.Equals(attrs[i].Text, text, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // With no feature wanted, the first field whose text matches is returned,
                    // whatever its feature.
                    if (String.IsNullOrEmpty(feature))
                        return (Enum)Enum.Parse(enumType, it.Key, true);
                    
                    if (String.IsNullOrEmpty(attrs[i].Feature))
                    {
                        if (!bFirstNonTemplateMatch)
                        {
                            bFirstNonTemplateMatch = true;
                            // Remember only the first featureless text match; it is used unless a
                            // later attribute matches the feature exactly.
                            matchedVal = it.Key;
                        }
                        continue;
                    }

                    if (String.Equals(attrs[i].Feature, feature, StringComparison.OrdinalIgnoreCase))
                        return (Enum)Enum.Parse(enumType, it.Key, true);
                }
            }

            // Now try it the way it came in, it may not have been found in the enumeration and we
            // may have not had a match on which one works for the selected feature, let it fall back
            // to whatever
            return (Enum)Enum.Parse(enumType, matchedVal, true);
        }
        
        /// <summary>
        /// This method will try and locate the Text Attribution with no Feature and convert that
        /// to the enumeration.  If it cannot locate one it will return false and will not throw
        /// an exception unlike GetEnumFromValue.  The result parameter will return the first value
        /// of the enumeration regardless of any failure.  
        /// </summary>
        /// <param name="enumType">The enumeration type to search against.</param>
        /// <param name="text">The text to scan for.</param>
        /// <param name="result">Output value, will be set to the first enumeration value
        /// irrelevant of the enumuration is scanned.</param>
        public static bool TryGetEnumFromValue(Type enumType, string text, out Enum result)
        {
            return TryGetEnumFromValue(enumType, text, String.Empty, out result);
        }
        /// <summary>
        /// This method will try and locate the Text Attribution with the feature specified and convert that
        /// to the enumeration.  If it cannot locate one it will return false and will not throw
        /// an exception unlike GetEnumFromValue.  The result parameter will return the first value
        /// of the enumeration regardless of any failure.  
        /// </summary>
        /// <param name="enumType">The enumeration type to search against.</param>
        /// <param name="text">The text to scan for.</param>
        /// <param name="feature">The optional feature that is preferred.</param>
        /// <param name="result">Output value, will be set to the first enumeration value
        /// irrelevant of the enumuration is scanned.</param>
        public static bool TryGetEnumFromValue(Type enumType, string text, string feature, out Enum result)
        {
            bool bFirstNonTemplateMatch = false;
            string matchedVal = text;

            // Initialize it to the first enum value when the type has one; the field is always
            // set no matter what
            result = null;
            try
            {
                if (enumType == null || enumType.IsSubclassOf(typeof(Enum)) == false)
                    return false;

                Array values = Enum.GetValues(enumType);
                if (values.Length > 0)
                    result = (Enum)values.GetValue(0);

                if (String.IsNullOrEmpty(text))
                    return false;

                List<KeyValuePair<string, TextAttribute[]>> fi = GetFieldInfo(enumType);
                for (int fiIdx = 0; fiIdx < fi.Count; fiIdx++)
                {
                    TextAttribute[] attrs = fi[fiIdx].Value;
                    if (attrs == null || attrs.Length == 0)
                        continue;
                    for (int i = 0; i < attrs.Length; i++)
                    {
                        if (!String.Equals(attrs[i].Text, text, StringComparison.OrdinalIgnoreCase))
                            continue;

                        if (String.IsNullOrEmpty(feature))
                        {
                            // IsDefined is case-sensitive, while Parse below ignores case; the
                            // field name taken from reflection matches exactly.
                            if (!Enum.IsDefined(enumType, fi[fiIdx].Key))
                                return false;

                            result = (Enum)Enum.Parse(enumType, fi[fiIdx].Key, true);
                            return true;
                        }

                        if (String.IsNullOrEmpty(attrs[i].Feature))
                        {
                            if (!bFirstNonTemplateMatch)
                            {
                                bFirstNonTemplateMatch = true;
                                matchedVal = fi[fiIdx].Key;
                            }
                            continue;
                        }

                        if (String.Equals(attrs[i].Feature, feature, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!Enum.IsDefined(enumType, fi[fiIdx].Key))
                                return false;

                            result = (Enum)Enum.Parse(enumType, fi[fiIdx].Key, true);
                            return true;
                        }
                    }
                }

                // Now try it the way it came in, it may not have been found in the enumeration and we
                // may have not had a match on which one works for the selected feature, let it fall back
                // to whatever
                if (!Enum.IsDefined(enumType, matchedVal))
                    return false;

                result = (Enum)Enum.Parse(enumType, matchedVal, true);
            }
            catch (FormatException)
            {
                // Invalid argument, just return false
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Warms the cache for every enum in the assembly that has at least one TextAttribute;
        /// GetTypes can throw if some types fail to load.
        /// </summary>
        public static void PrefetchAssemblyValues(Assembly assembly)
        {
            if (assembly == null)
                return;
            Type[] types = assembly.GetTypes();
            for (int iType = 0; iType < types.Length; iType++)
            {
                if (types[iType].IsEnum)
                {
                    FieldInfo[] fields = types[iType].GetFields();
                    for (int iField = 0; iField < fields.Length; iField++)
                    {
                        object[] attrs = fields[iField].GetCustomAttributes(typeof(TextAttribute), false);
                        if (attrs.Length > 0)
                        {
                            GetFieldInfo(types[iType]);
                            // One attributed field is enough to cache the whole type.
                            break;
                        }
                    }
                }
            }
        }

        public TextAttribute(string text)
        {
            this.mText = text;
        }

        /// <summary>
        /// Feature selects this text for a given consumer; a null or empty feature marks the
        /// default text.
        /// </summary>
        public TextAttribute(string text, string feature, string description)
        {
            this.mText = text;
            this.mFeature = feature;
            this.mDescription = description;
        }

        /// <summary>
        /// The value to report back to the consumer that specified the TextAttribute.
        /// </summary>
        public string Text
        {
            get { return this.mText; }
        }

        /// <summary>
        /// The feature to apply to knowing when to use this TextAttribute when
        /// requesting the enumeration.
        /// </summary>
        public string Feature
        {
            get { return mFeature; }
        }

        /// <summary>
        /// This is the descriptive text, for this value, to prompt the
        /// user with.
        /// </summary>
        public string Description
        {
            get { return mDescription; }
        }
    }
}
