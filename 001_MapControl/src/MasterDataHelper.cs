/*
 * Turns a JSON array into a typed List whose element type is named by typeText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Base;
using Data;
using MiniJSON;
using UnityEngine;

public class MasterDataHelper
{
    /// <summary>
    /// Empty json or typeText returns null, while an unparsed or empty array returns a boxed false;
    /// otherwise DataTableUtil converts the parsed list to List&lt;type&gt;.
    /// </summary>
    public static object LoadMasterRecords(string json , string typeText)
    {
        if( string.IsNullOrEmpty(json) )
        {
            return null;
        }
        
        if( string.IsNullOrEmpty(typeText) )
        {
            return null;
        }

        IList result = (IList)Json.Deserialize(json);
        if( result == null )
        {
            return false;
        }

        if( result.Count <= 0 )
        {
            return false;
        }
    
        Type type = Utility.StringToType(typeText);
        Type genericType = Data.Utility.CreateGenericType(typeof (List<>), new Type[1] {type});
        object obj = DataTableUtil.ParseFromObject(result, genericType);
        return obj;
    }
}
