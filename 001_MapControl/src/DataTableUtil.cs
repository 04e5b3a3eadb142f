/*
 * Converts loosely typed data made of lists, string-keyed dictionaries and scalar values into
 * instances of a requested type by reflection. ParseFromObject creates the destination with its
 * parameterless constructor, then walks the source. List elements are converted recursively to the
 * destination's first generic argument. Each dictionary entry either goes to a property of the
 * same name or, for a generic dictionary destination, is stored under its key after conversion to
 * the second generic argument. Scalars are handed to Data.Utility.TryParse, and unmatched keys or
 * failed nested results are passed to LogError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Data;

public class DataTableUtil
{
    public static T ParseFromObject<T>(object obj)
    {
        return (T)ParseFromObject(obj, typeof(T));
    }

    public static object ParseFromObject(object sourceObject, Type destinationType)
    {
        // Index 0 is the element type of a list destination and index 1 the value type of a
        // dictionary destination; a type without generic arguments yields an empty array.
        Type[] genericArguments = destinationType.GetGenericArguments();

        object destinationObject = null;

        // Activator.CreateInstance cannot build a string, so a string destination takes the source
        // directly; every other destination type needs a parameterless constructor.
        if (destinationType == typeof(string))
        {
            destinationObject = sourceObject as string;
        }
        else
        {
            destinationObject = Activator.CreateInstance(destinationType);
        }

        string sourceString = sourceObject as string;

        if (sourceString != null && destinationType == typeof(string))
        {
            string destinationString = destinationObject.ToString();

            if (destinationString == null)
            {
                Debug.LogError("string???");
            }
            else
            {
                destinationString = sourceString;
            }
        }
        else if (sourceObject is IList)
        {
            IList sourceList = sourceObject as IList;
            IList destinationList = destinationObject as IList;

            if (destinationList == null)
            {
                Debug.LogError("List??");
            }
            else
            {
                Type destinationListContentType = genericArguments[0];

                // Example: a source ["1", "2"] for List<int> converts each element with
                // typeof(int); those strings fall through to the scalar branch and TryParse, and
                // the results are appended in source order.
                foreach (object obj in sourceList)
                {
                    destinationList.Add(ParseFromObject(obj, destinationListContentType));
                }
            }
        }
        else if (sourceObject is IDictionary)
        {
            IDictionary sourceDictionary = sourceObject as IDictionary;
            IDictionary destinationDictionary = destinationObject as IDictionary;

            // The foreach casts each key to string, so a source dictionary with keys of another
            // type throws InvalidCastException here. Property lookup includes non-public instance
            // properties.
            foreach (string key in sourceDictionary.Keys)
            {
                object value = sourceDictionary[key];
                PropertyInfo property = destinationType.GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

                // A null value is skipped, leaving the constructed default for that key or
                // property.
                if (value == null)
                {
                    continue;
                }

                IList childList;
                IDictionary childDictionary;

                if ((childList = value as IList) != null)
                {
                    Type destChildType = null;
                    // With no matching property, a generic dictionary destination takes the list as
                    // its value type (second type argument); any other destination reports the key.
                    if (property == null)
                    {
                        //dictionary
                        //構造体 -> リストは不可能なので
                        if (destinationDictionary == null)
                        {
                            LogError(ERROR.PROPERTY_NOT_FOUND, destinationType, null, key);
                            continue;
                        }
                        // Example: for Dictionary<string, List<int>> and key "a" holding a list,
                        // no property "a" exists, so the list is converted to List<int>.
                        destChildType = genericArguments[1];

                    }
                    else
                    {

                        // Properties typed as IList or object receive the source list itself,
                        // unconverted.
                        if (property.PropertyType == typeof(IList) || property.PropertyType == typeof(System.Object))
                        {
                            property.SetValue(destinationObject, value, null);
                            continue;
                        }
                        destChildType = property.PropertyType;
                    }
                    object result;
                    if ((result = ParseFromObject(childList, destChildType)) != null)
                    {
                        //指定されたプロパティがなければdictionaryへ
                        if (destinationDictionary != null)
                        {
                            destinationDictionary.Add(key, result);
                        }
                        else
                        {
                            property.SetValue(destinationObject, result, null);
                        }
                    }
                    else
                    {
                        LogError(ERROR.PROPERTY_NOT_FOUND, destinationType, null, key);
                    }
                }
                else if ((childDictionary = value as IDictionary) != null)
                {
                    Type destChildType = null;

                    // As with lists, an unmatched key on a non-dictionary destination is reported
                    // and skipped.
                    if (property == null)
                    {
                        //propがない場合はdictionaryに変換
                        if (destinationDictionary == null)
                        {
                            DataTableUtil.LogError(ERROR.PROPERTY_NOT_FOUND, destinationType, null, key);
                            continue;
                        }
                        else
                        {
                            destChildType = genericArguments[1];
                        }

                    }
                    else
                    {
                        // As with lists, IDictionary or object properties receive the source
                        // dictionary unconverted.
                        if (property.PropertyType == typeof(IDictionary) || property.PropertyType == typeof(System.Object))
                        {
                            property.SetValue(destinationObject, value, null);
                            continue;
                        }

                        destChildType = property.PropertyType;
                    }
                    object result;
                    if ((result = ParseFromObject(childDictionary, destChildType)) != null)
                    {
                        //指定されたプロパティがなければdictionaryへ
                        if (destinationDictionary != null)
                        {
                            destinationDictionary.Add(key, result);
                        }
                        else
                        {
                            property.SetValue(destinationObject, result, null);
                        }
                    }
                    else
                    {
                        LogError(ERROR.PROPERTY_NOT_FOUND, destinationType, null, key);
                    }
                }
                else if (property != null)
                {
                    object obj;
                    if (Data.Utility.TryParse(value, property.PropertyType, out obj))
                    {
                        property.SetValue(destinationObject, obj, null);
                    }
                }
                else
                {
                    // A scalar entry with no matching property is only reported, so a dictionary
                    // destination never stores scalars.
                    LogError(ERROR.PROPERTY_NOT_FOUND, destinationType, null, key);
                }
            }
        }
        else
        {
            // The out argument replaces the instance created above, so the returned value is
            // whatever TryParse produces for the destination type.
            if (Data.Utility.TryParse(sourceObject, destinationType, out destinationObject))
            {
            }
            else
            {
                Debug.LogError("変換できない");
            }
        }

        return destinationObject;

    }

    /// <summary>
    /// Error kinds that pick the message format in LogError.
    /// </summary>
    private enum ERROR
    {
        PROPERTY_NOT_FOUND,
        CANNOT_CONVERT,
        TYPE_NULL,
    }

    private static void LogError(ERROR error, Type source, Type destination, string key)
    {
		// The missing-property message uses the source type and the key, so callers pass null for
		// the destination type. The mismatch message uses both types, and the null-type message
		// uses the key alone. Unknown kinds return at once. log is declared in the first case and
		// reused by the later ones, because all switch sections share one scope.
		switch (error)
        {
            case ERROR.TYPE_NULL:
				var log = "Null type!: \"" + key + "\"";
				break;
            case ERROR.PROPERTY_NOT_FOUND:
                log = "Property not found!: \"" + source.ToString() + "." + key + "\"";
                break;
            case ERROR.CANNOT_CONVERT:
                log = "Type mismatch!: \"" + key + "\": Can't convert \"" + source.ToString() + "\" to \"" + destination.ToString() + "\"";
				break;
			default:
                return;
        }
	}
}
