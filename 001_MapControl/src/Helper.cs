/*
 * Static helpers for a Unity game: recursive lookup of children and components in a transform
 * hierarchy, colour and hex conversion, conversions between world and UGUI positions, square-ring
 * grid coordinates, Base64 binary serialization, unpacking API response JSON into typed values,
 * and random selection. The child searches check a node's direct children first and then descend
 * into each child's subtree in index order. Unpacking goes from ResponseUnpack, to the api_return
 * dictionary, to the entry named after the ApiDefine value, and then to DataTableUtil for typed
 * parsing. The file also holds small extension methods, a reflective ToString base class,
 * dictionary key comparers, a MonoBehaviour that shakes its transform, and a frame-rate averager
 * that reports through ShowMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Runtime.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Text;
using Data;
public static class Helper {

    /// <summary>
    /// 獲得指定名稱的組件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static T FindChild<T>( Transform parent , string childName ) where T: Component {
        // The lookup is depth-first: a direct child with the name wins, otherwise each child's
        // subtree is searched in sibling order and the first hit is returned.
        Transform trans = FindTargetFromChildNode( parent , childName );
        if( trans != null ) {
            T t = trans.gameObject.GetComponent<T>();
            // A child that exists but lacks component T still yields null, and the log message
            // tells this case apart from a missing child.
            if( t == null ) {
                Debug.LogError( string.Format( "Helper -> FindChild(...) find child name is '{0}'  in '{1}' , but not exist component '{2}' in it ... " , childName , parent.name , typeof( T ).ToString() ) );
            }

            return t;
        } else {
            Debug.LogError( string.Format( "Helper -> FindChild(...) can't find child name is '{0}'  in '{1}' ... " , childName , parent.name ) );
        }
        // Reached only when no transform with that name exists anywhere below parent.
        return null;
    }
    /// <summary>
    /// 獲得指定名稱的組件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static T FindChild<T>( GameObject parent , string childName ) where T: Component {
        return FindChild<T>( parent.transform , childName );
    }
    /// <summary>
    /// 獲得指定名稱的組件，
    /// 不可以直接找孫子對象(子對象底下的子對像... )
    /// 不可以直接找兒子對象的名字\
    /// 
    /// 這兩項必須要用 Finds("B/A") , 一個一個接著找
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static T FindChild<T>( Component parent , string childName ) where T: Component {
        // The GameObject and Component overloads both forward to the Transform overload, so the
        // search rules are the same for each.
        return FindChild<T>( parent.transform , childName );
    }
    /// <summary>
    /// 獲得指定名稱的遊戲物件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static GameObject FindChild( Component parent , string childName ) {
        return FindChild( parent.transform , childName );
    }
    /// <summary>
    /// 獲得指定名稱的遊戲物件

    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static GameObject FindChild( GameObject parent , string childName ) {
        return FindChild( parent.transform , childName );
    }
    /// <summary>
    /// 獲得指定名稱的遊戲物件

    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static GameObject FindChild( Transform parent , string childName ) {
        // This form always logs on failure; call the three-argument overload with isLog false to
        // probe for an optional child silently.
        return FindChild( parent , childName , true );
    }
    public static GameObject FindChild( Transform parent , string childName , bool isLog ) {
        Transform trans = FindTargetFromChildNode( parent , childName );
        if( trans != null ) {
            return trans.gameObject;
        } else {
            if( isLog == true ) {
                Debug.LogError( string.Format( "Helper -> FindChild(...) can't find child name is '{0}'  in '{1}' ... " , childName , parent.name ) );
            }
        }
        return null;
    }
    private static void FindTargetFromChildNode( Transform parent , string childName , out Transform target ) {
        target = parent.Find( childName );
        if( target != null ) {
            return;
        }

        if( parent.childCount > 0 ) {
            for( int i = 0 ; i < parent.childCount ; i++ ) {
                Transform tempParent = parent.GetChild( i );
                FindTargetFromChildNode( tempParent , childName , out target );
            }
        }
    }
    private static Transform FindTargetFromChildNode( Transform parent , string childName ) {
        // Transform.Find matches a direct child name or a slash-separated relative path, so a path
        // such as B/A resolves here before any recursion.
        Transform target = parent.Find( childName );
        if( target == null ) {
            if( parent.childCount > 0 ) {
                for( int i = 0 ; i < parent.childCount ; i++ ) {
                    Transform tempParent = parent.GetChild( i );
                    // The loop stops at the first child subtree that yields a match, so later
                    // siblings are never visited.
                    target = FindTargetFromChildNode( tempParent , childName );
                    if( target != null ) {
                        return target;
                    }
                }
            }
        } else {
            return target;
        }
        // A subtree without the name returns null, which the caller's loop treats as a signal to
        // try the next sibling.
        return null;
    }
    /// <summary>
    /// 獲得物件底下所有物件
    /// 第一層級
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>

    public static List<GameObject> GetAllDirectChildren( GameObject parent ) {
        // Only immediate children are collected, in sibling order; a null parent yields an empty
        // list rather than null.
        List<GameObject> children = new List<GameObject>();
        if( parent == null ) {
            return children;
        }

        for( int i = 0 ;i < parent.transform.childCount;i++  ) {
            children.Add( parent.transform.GetChild( i ).gameObject );
        }

        return children;
    }
    /// <summary>
    /// 獲得物件底下所有物件
    /// 可指定名稱
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name">string.Empty 代表不檢查</param>
    /// <returns></returns>
    public static List<GameObject> GetAllChildren( GameObject parent , string name ) {
        List<GameObject> result = new List<GameObject>();
        // The result can include parent itself, because the private overload tests each node
        // before its children.
        GetAllChildren( parent , name , ref result );
        return result;
    }
    private static void GetAllChildren( GameObject parent , string name , ref List<GameObject> result ) {
        if( parent == null ) {
            return;
        }

        // An empty name matches every node, so passing string.Empty returns root and its whole
        // subtree in pre-order: root, child0, child0's descendants, then child1.
        if( parent.name == name || name == string.Empty ) { 
            result.Add( parent );
        }

        for( int i = 0 ; i < parent.transform.childCount ; i++ ) {
            GetAllChildren( parent.transform.GetChild( i ).gameObject , name , ref result );
        }
    }
    /// <summary>
    /// 獲得所有子物件上的元件
    /// </summary>
    public static List<T> GetAllComponents<T>( GameObject parent ) where T: Component {
        List<T> c = new List<T>();
        // Searches parent and all descendants, adding at most one T per GameObject, because
        // GetComponent returns only the first matching component on each object.
        GetAllComponents<T>( parent , ref c );
        return c;
    }
    private static void GetAllComponents<T>( GameObject parent, ref List<T> result ) where T: Component {
        if( parent == null ) {
            return;
        }

        T t = parent.GetComponent<T>();
        if( t != null ) { 
            result.Add( t );
        }

        for( int i = 0 ; i < parent.transform.childCount ; i++ ) {
            GetAllComponents( parent.transform.GetChild( i ).gameObject , ref result );
        }
    }

    public static void SetAlpha( this UnityEngine.UI.Image image ,float alpha ) {
        // Color is a struct and the color property returns a copy, so the value is read, edited
        // and written back; only alpha changes.
        Color col = image.color;
        col.a = alpha;
        image.color = col;
    }

    public static void SetAlpha( this SpriteRenderer spriteRenderer , float alpha ) {
        Color col = spriteRenderer.color;
        col.a = alpha;
        spriteRenderer.color = col;
    }

    public static bool IsFloatEquals( float a , float b ) {
        // The tolerance is strict: a difference of exactly 0.0001 counts as unequal.
        if( Mathf.Abs( a - b ) < 0.0001f ) {
            return true;
        }


        return false;
    }

    /// <summary>
    /// 幫助迴圈型別的數字
    /// 限制數值是否與是否有超出含圍
    /// </summary>
    /// <param name="_value"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    public static float GetLoop( float _value , float limit ) { 
        // Wraps by one period: with limit 360, -30 becomes 330 and 370 becomes 10. Only one
        // addition or subtraction is applied, and a value exactly equal to limit is returned
        // unchanged.
        if( _value < 0 ) {
            _value += limit;
        }

        if( _value > limit ) {
            _value -= limit;
        }

        return _value;
    }

    /// <summary>
    /// 誤差值
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="error"></param>
    /// <returns></returns>
    public static bool IsFloatEquals( float a , float b, float error ) {
        // Same as the two-argument form, with the caller choosing the strict tolerance.
        if( Mathf.Abs( a - b ) < error ) {
            return true;
        }


        return false;
    }



    public static T GetFromDic<T>( Dictionary<string , object> _Data , string key ) { 
        // Missing entries yield default(T), for example null for string and 0 for int.
        return GetFromDic( _Data , key , default( T ) );
    }

    public static T GetFromDic<T>( Dictionary<string , object> _Data , string key , T def ) {
        // For reference types, a stored null falls back to def just as a missing key does; a
        // stored value of another type makes the cast throw InvalidCastException.
        if( _Data.ContainsKey( key ) ) {
            T result = (T)_Data[key];
            if( result != null ) {
                return result;
            } else {
                return def;
            }
        } else {
            return def;
        }
    }

    /// <summary>
    /// 透過 UICamera and uiPosition 座標  轉換為 世界座標
    /// </summary>
    /// <param name="uiCamera"></param>
    /// <param name="uiPosition"></param>
    /// <returns></returns>
    public static Vector3 UGUIPositionToWorldPosition( UnityEngine.Camera uiCamera , Vector3 uiPosition ) {
        // RectTransformUtility returns a Vector2, so the cast leaves z at 0 and ScreenToWorldPoint
        // unprojects at zero depth from uiCamera.
        Vector3 screenpos = ( Vector3 )(RectTransformUtility.WorldToScreenPoint( uiCamera , uiPosition));
        return uiCamera.ScreenToWorldPoint( screenpos );
    }

    /// <summary>
    /// 世界座標轉UGUI座標
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public static Vector3 WorldPositionToUGUIPosition(UnityEngine.Camera worldCamera, Canvas canvas  , Vector3 worldPos ) {
        /// 先轉換至畫面上座標點
        /// 會回來是 (倍數 x 畫面上z距離 , 倍數 x 於畫面上y距離 , 畫面上的z座標 ＋ 攝影機深度 ) 的座標值
        Vector3 screenpos = worldCamera.WorldToScreenPoint( worldPos ); 
        /// 再轉換為以canvas為對象的世界座標值
        /// 這部分的圖已經是正的了，會回來是 (倍數 x 畫面上z距離 / UI放大倍數 , 倍數 x 畫面上y方向 / UI放大倍數 , 攝影機z位置 ＋ 畫面物件的深度) 的座標值 
        Vector3 xx = canvas.worldCamera.ScreenToWorldPoint( screenpos );
        /// 這邊要把z的位置給套回UI的實體座標
        Vector3 p = new Vector3( xx.x , xx.y , canvas.GetComponent<RectTransform>().anchoredPosition3D.z);
        // The result keeps the canvas camera's x and y and takes z from the canvas RectTransform.
        // canvas.worldCamera must be set or the second conversion throws.
        return p;
    }

    public static string GetColorString(string str , Color c ) {
        // Wraps str in a rich-text colour tag; alpha is dropped because ColorToHex writes only
        // RGB, so Color.red gives color=#FF0000 around str.
        return "<color=#" + ColorToHex((Color32)c) + ">" + str + "</color>";
    }

    public static string ColorToHex( Color32 color ) {
        // Each channel is written as two uppercase hex digits, so (255, 128, 0) becomes FF8000.
        string hex = color.r.ToString( "X2" ) + color.g.ToString( "X2" ) + color.b.ToString( "X2" );
        return hex;
    }

    public static Color HexToColor( string hex ) {
        // Expects at least six hex digits with no leading #. Characters after the sixth are
        // ignored and alpha is always 255; a shorter string makes Substring throw.
        byte br = byte.Parse( hex.Substring( 0 , 2 ) , NumberStyles.HexNumber );
        byte bg = byte.Parse( hex.Substring( 2 , 2 ) , NumberStyles.HexNumber );
        byte bb = byte.Parse( hex.Substring( 4 , 2 ) , NumberStyles.HexNumber );

        return ( Color )new Color32( br , bg , bb , 255 );
    }





    public static GameObject GetCopy( GameObject _prefab ) {
        // The clone is placed beside the prefab at the prefab's local position, but its scale is
        // forced to one and it is activated, so an inactive template yields a visible copy.
        GameObject _copy = GameObject.Instantiate( _prefab );

        _copy.transform.SetParent( _prefab.transform.parent );
        _copy.transform.localPosition = _prefab.transform.localPosition;
        _copy.transform.localScale = Vector3.one;

        _copy.gameObject.SetActive( true );

        return _copy;
    }
    public static float GetSign( float f ) {
        // Zero counts as positive and returns 1.
        if( f < 0 ) {
            return -1;
        } else {
            return 1;
        }
    }
    public static GameObject CopyGameObject( GameObject go ) {
        // Unlike GetCopy, this keeps the source's local position, scale and rotation and does not
        // change whether the clone is active.
        GameObject clone = GameObject.Instantiate( go , go.transform.position , Quaternion.identity );
        clone.transform.SetParent( go.transform.parent );
        clone.transform.localPosition = go.transform.localPosition;
        clone.transform.localScale = go.transform.localScale;
        clone.transform.localRotation = go.transform.localRotation;
        return clone;
    }


    /// <summary>
    /// Wraps a clone in a new empty parent under _parent. The clone sits at the wrapper's origin
    /// with unit scale, and the wrapper takes worldPos and a local scale equal to the lossy scale
    /// of the source's AnimatorTransform child.
    /// </summary>
    public static GameObject CopyPiece( GameObject go, Transform _parent , Vector3 worldPos  ) {
        /// 會變大的問題
        GameObject parentGo = new GameObject( "copy_" + go.name ); //大物件
        // When there is no AnimatorTransform child, the wrapper keeps unit scale.
        Vector3 parentScale = Vector3.one;
        Transform animator = go.transform.Find( "AnimatorTransform" );
        if( animator != null ) {
            parentScale = animator.lossyScale;
        }
        parentGo.transform.SetParent( _parent );
    
        GameObject child = CopyGameObject( go ); // 小物件
        // The world position kept by SetParent is discarded right away by the zeroed local
        // position and unit scale.
        child.transform.SetParent( parentGo.transform , true );
        child.transform.localPosition  = Vector3.zero;
        child.transform.localScale = Vector3.one;


        /// 換成世界座標

        parentGo.transform.position = worldPos;
        parentGo.transform.localScale = parentScale;


        return parentGo;
    }

    private static void DeleteCompent<T>( GameObject g ) where T: Component {
        List<T> list = GetAllComponents<T>(  g );
        for( int i=0;i<list.Count;i++ ) {
            if( list[i] != null ) {
                GameObject.Destroy( list[i] );
            }
        }
    }
    /// <summary>
    /// 會回傳包含namespace的完整名稱;
    /// 例如List<UnityEngine.Color>;
    /// 也會回傳完整的泛型參數例如Dictionary<int, List<string>>;
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public static string GetTypeName( Type t ) {
        // Non-generic types return the bare Name without a namespace, for example Color. Generic
        // types are rebuilt recursively, so Dictionary of int and List of string gives
        // Dictionary<Int32, List<String>>.
        if( !t.IsGenericType ) {
            return t.Name;
        }
        if( t.IsNested && t.DeclaringType.IsGenericType ) {
            // A nested type whose declaring type is generic is rejected with
            // NotImplementedException rather than formatted.
            throw new NotImplementedException();
        }
        // A generic type's Name ends in a backtick and its arity, as in List`1; only the part
        // before the backtick is kept.
        string typeName = t.Name.Substring( 0 , t.Name.IndexOf( '`' ) ) + "<"; //我不要backtick怪怪的東西所以我自已弄掉他
        int i = 0;
        foreach( Type tParam in t.GetGenericArguments() ) {
            if( i > 0 ) {
                typeName += ", ";
            }
            typeName += GetTypeName( tParam );
            i++;
        }
        return typeName + ">";
    }

    /// <summary>
    /// 搜尋一圈
    /// </summary>
    /// <param name="coordinate"></param>
    /// <param name="ringCount"></param>
    /// <returns></returns>
    public static List<Vector2> FindOneRingV2( Vector2 coordinate , int ringCount  ) {
        // Returns the centre followed by the single square ring at distance ringCount+1, which has
        // 8*(ringCount+1) cells. With centre (0,0) and ringCount 0, len is 2, and the edges give
        // (-1,1),(0,1),(1,1),(1,0),(1,-1),(0,-1),(-1,-1),(-1,0): the eight neighbours. A negative
        // ringCount returns only the centre.
        List<Vector2> result = new List<Vector2>();
        result.Add( coordinate );
        if( ringCount < 0 ) {
            return result;
        }

        /// 要先產生一個 最上方左右頂角點((多幾圈點範圍就要增加幾圈)
        /// 由左上方往右方(長度=(2 x (ring+1)))
        int len = 2 * ( ringCount + 1 );

        GetVector2s( ref result , new Vector2( coordinate.x - (1 + ringCount ) , coordinate.y + (1 + ringCount) ) , len , 1 );
        GetVector2s( ref result , new Vector2( coordinate.x + ( 1 + ringCount ) , coordinate.y + ( 1 + ringCount ) ) ,len , 2 );
        GetVector2s( ref result , new Vector2( coordinate.x + ( 1 + ringCount ) , coordinate.y - ( 1 + ringCount ) ) , len , 3 );
        GetVector2s( ref result , new Vector2( coordinate.x - ( 1 + ringCount ) , coordinate.y - ( 1 + ringCount ) ) ,len ,4 );
        return result;
    }

    public static List<Vector2> FindRingV2( Vector2 coordinate , int ringCount ) {
        List<Vector2> result = new List<Vector2>();
        result.Add( coordinate );
        // A ringCount of zero or less yields only the centre. Otherwise rings at distances 1 to
        // ringCount are appended innermost first, so ringCount 2 gives 1+8+16 = 25 points covering
        // a 5x5 square.
        if( ringCount <= 0 ) {
            return result;
        }
        /// 這邊會來個圈圈圈 由一圈開始到環數 
        /// 每次都是從左下方開始向上，接著右下,  左下,  右上， 頭尾相連
        /// 
        /// 左上方, 頂去+1 下往+1
        for( int rc = 0; rc < ringCount; rc++ ){ 
            /// 每次都要先產生一個 最上方左右頂角點((多幾圈點範圍就要增加幾圈)
            /// 由左上方往右方(長度=(2 x (ring+1)))
            int len  = 2 * (rc + 1);

            GetVector2s( ref result , new Vector2( coordinate.x - ( 1 + rc ) , coordinate.y + ( 1 + rc ) ) , len ,1 );
            GetVector2s( ref result , new Vector2( coordinate.x + ( 1 + rc ) , coordinate.y + ( 1 + rc ) ) , len ,2 );
            GetVector2s( ref result , new Vector2( coordinate.x + ( 1 + rc ) , coordinate.y - ( 1 + rc ) ) , len ,3 );
            GetVector2s( ref result , new Vector2( coordinate.x - ( 1 + rc ) , coordinate.y - ( 1 + rc ) ) , len ,4 );
        }
        return result;
    }

    /// <summary>
    /// Each edge emits length cells from its corner and stops one cell short of the next corner, so
    /// the four edges cover each ring cell exactly once. An unknown way adds nothing.
    /// </summary>
    private static void GetVector2s( ref List<Vector2> result ,  Vector2 start,  int length , int way ) {
        /// 方向
        switch( way ) {
            case 1: //右
                for( int i = 0 ;i < length;i++ ) {
                    result.Add( new Vector2( start.x + i , start.y ) );
                }
                break;
            case 2: //下
                for( int i = 0 ; i < length ; i++ ) {
                    result.Add( new Vector2( start.x , start.y - i ) );
                }
                break;
            case 3: //左
                for( int i = 0 ; i < length ; i++ ) {
                    result.Add( new Vector2( start.x - i , start.y) );
                }
                break;
            case 4: //上
                for( int i = 0 ; i < length ; i++ ) {
                    result.Add( new Vector2( start.x , start.y + i ) );
                }
                break;
        
        }
    }



    /*    以下為 Data 使用   */

    public static string InstanceToString<T>( T t) {
        // Serializes t with BinaryFormatter and returns the bytes as Base64, the format
        // StringToInstance reads. If the runtime type is not serializable, Serialize throws; the
        // catch logs the error and the method returns null.
        try {
            /*創造形式*/
            IFormatter serializer = new BinaryFormatter();
            /*記憶體區塊*/
            MemoryStream ms = new MemoryStream();
            /*序列化進記憶體區塊*/
            serializer.Serialize( ms , t );
            /*回到位置0*/
            ms.Position = 0;
            /*創造一Byte陣列大小跟資料流長度一樣*/
            byte[] bytes = new byte[ms.Length];
            /*資料流資料寫入byte陣列*/
            ms.Read( bytes , 0 , bytes.Length );
            /*強制他現在就馬上寫硬碟動作關閉檔案*/
            ms.Flush();
            ms.Close();
            /*將前面序列化好的byte陣列編碼 (因為這樣無法放在其他 server 上)*/
            return Convert.ToBase64String( bytes );
        } catch( Exception ex ) {
            Debug.LogError( "InstanceToString<T>(...) failure : " + ex.Message );
        }
        return null;
    }

    /// <summary>
    /// 輸入API 則可得到相對 list 清單
    /// </summary>
    public static List<T> GetDataListFromResponseJson<T>( ApiDefine api , string json ) {
        // The JSON is unpacked into a dictionary, and the list is read from api_return under the
        // ApiDefine value's name. A null unpack result returns null, while a null or empty list
        // returns an empty List<T>.
        ResponseUnpack unpack = new ResponseUnpack();
        object response = unpack.Unpack( api , json );
        if( response == null ) {
            return null;
        }

        var resDict = (Dictionary<string , object>)response;
        IDictionary returnObject = Data.Utility.GetChildAsDict( resDict , "api_return" );
        IList _ObjectList = Data.Utility.GetChildAsList( returnObject , api.ToString() );
        if( _ObjectList == null || _ObjectList.Count == 0 ) {
            return new List<T>();
        }

        // The element type is resolved from its bare name, and retried with a System. prefix when
        // that fails, because GetTypeName drops namespaces.
        Type _type = Utility.StringToType( GetTypeName( typeof( T ) ) );
        if( _type == null ) {
            _type = Utility.StringToType( "System." + GetTypeName( typeof( T ) ) );
        }

        // List<elementType> is built at runtime so that ParseFromObject knows what to construct;
        // its result is then cast to List<T>.
        Type listType = Data.Utility.CreateGenericType( typeof( List<> ) , new Type[] { _type} );

        List<T> _valueDic = (List<T>)DataTableUtil.ParseFromObject( _ObjectList , listType );
        return _valueDic;
    }

    /// <summary>
    /// 輸入API 則可得到一個
    /// </summary>
    public static T GetOneDataFromResponseJson<T>( ApiDefine api ,string json ) {
        // Unpacks the response like the list variant, but reads the api_return entry under the api
        // name directly and casts the parsed object to T.
        ResponseUnpack unpack = new ResponseUnpack();
        object response = unpack.Unpack( api , json );
        if( response == null ) {
            return default(T);
        }

        var resDict = (Dictionary<string , object>)response;
        IDictionary returnObject = Data.Utility.GetChildAsDict( resDict , "api_return" );
        var _Object = returnObject[api.ToString()];
        Type _type = Utility.StringToType( GetTypeName( typeof( T ) ) );
        if( _type == null ) {
            _type = Utility.StringToType( "System." + GetTypeName( typeof( T ) ) );
        }

        T _value = (T)DataTableUtil.ParseFromObject( _Object , _type );

        return _value;
    }

    /// <summary>
    /// 這個T需要序列化
    /// 使用完後，要用 StringToInstance<T>(string) 轉換為物件
    /// ex : obj1 = StringToInstance<System.Object>(string1) ,
    ///      obj2 = StringToInstance<UserData>(string2) ,
    /// 這邊可以轉換回object ， 而不是只有本體
    /// </summary>
    public static T StringToInstance<T>( string str ) {
        /*實例化一個 ObjA 型態的 a 物件只做為傳值被洗掉的載體*/
        T a = default(T);
        // Reverses InstanceToString: decodes the Base64, deserializes and casts. Bad Base64, an
        // unknown type, or a T unrelated to the stored object all reach the catch, which logs and
        // returns default(T).
        try {
            /*創造二進位轉化方式*/
            IFormatter serializer = new BinaryFormatter();
            /*將字串轉成 Byte 陣列*/
            byte[] bytes = Convert.FromBase64String( str );
            /*將Byte陣列透過前面的二進位反序列化成可寫入的MemoryStream*/
            MemoryStream ms = new MemoryStream( bytes );
            /*最後放在a的position，物件型別是早先設定的ObjA*/
            a = (T)serializer.Deserialize( ms );
            /*收起來*/
            ms.Flush();
            ms.Close();
        } catch( Exception ex ) {
            Debug.LogError( "StringToInstance<T>(...) failure : " + ex.Message );
            return default(T);
        }
        return a;
    }
    /// <summary>
    /// 是否有被錘到
    /// </summary>
    /// <param name="bp"></param>
    /// <param name="pool"></param>
    /// <returns></returns>
    public static bool IsCatchBySmallRock( BasePiece2 bp , PiecePool pool ) {
        // A piece counts as caught when the grid at its index holds a second piece of type
        // SmallRock; a missing grid counts as not caught.
        Grid mainGrid = pool.GetGrid( bp.Index );
        if( mainGrid == null ) {
            return false;
        }

        /// 看是否被錘了
        if( mainGrid.IsHadSecondPiece == true && mainGrid.GetSecondPiece().PieceType == PieceType.SmallRock ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 亂數產生向量
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public static Vector3 Random( float length = 1 ) {
        // The vector is drawn from the unit cube, normalized and scaled, so its magnitude equals
        // length, except when the draw is near zero and normalized gives the zero vector.
        return length * new Vector3( UnityEngine.Random.Range( -1f , 1f ) , UnityEngine.Random.Range( -1f , 1f ) , UnityEngine.Random.Range( -1f , 1f ) ).normalized;
    }

    public static Vector3 RandomXZ( float length = 1 ) {
        // Same as Random, but y is fixed at 0, so the direction lies in the horizontal plane.
        return length * new Vector3( UnityEngine.Random.Range( -1f , 1f ) , 0f , UnityEngine.Random.Range( -1f , 1f ) ).normalized;
    }
    const string NAME_BASE = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわおん0123456789!#$%&~@*ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    public static string RandomString(int length) {
        var sb = new StringBuilder();
        int BaseLen = NAME_BASE.Length;
        for( int i = 0 ; i < length ; i++ ) {
            // The integer Range excludes its upper bound, so num stays within 0 to BaseLen-1 and
            // each position in NAME_BASE is equally likely.
            int num = UnityEngine.Random.Range( 0 , BaseLen );
            sb.Append( NAME_BASE[num] );
        }
        return sb.ToString();
    }
    public static List<BasePiece2> GetRandomCanDestroyNotBeCatchedNormalPieces( int count ,PiecePool pool  ) {

        // The pool does the random draw; this filter keeps only Normal pieces that are not caught
        // under a SmallRock.
        return pool.GetRandomCanDestroyPieces( count , delegate ( BasePiece2 bp ) {
            if( bp.PieceType != PieceType.Normal ) {
                return false;
            }
            if( IsCatchBySmallRock( bp , pool ) == true ) {
                return false;
            }
            return true;
        } );
    }
    /// <summary>
    /// 亂數選擇
    /// </summary>
    /// <param name="count"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static List<T> RandomSelect<T>( int count , T[] list ,  ConditionDel<T> condition = null ) {
        if( list == null || list.Length == 0 ) {
            return new List<T>();
        }
        // The array is copied into a new list before the list overload is called.
        return RandomSelect<T>( count , new List<T>( list ) , condition );
    }
    /// <summary>
    /// 亂數選擇
    /// </summary>
    /// <param name="count"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static T Random<T>( params T[] t ) {
        // Picks uniformly among the arguments; an empty argument list makes the indexing throw
        // IndexOutOfRangeException.
        return t[UnityEngine.Random.Range( 0 , t.Length )];
    }

    /// <summary>
    /// 亂數選擇
    /// </summary>
    /// <param name="count"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static List<T> RandomSelect<T>( int count , List<T> list , ConditionDel<T> condition  = null) {
        List<T> result = new List<T>();
        // A count of 0 returns empty. A negative count never equals result.Count, so every passing
        // element is returned, in random order.
        if( list == null || list.Count == 0 || count == 0 ) {
            return result;
        }
        /// 做些亂數的矩陣
        List<int> randomIndexs = new List<int>();
        // randomIndexs holds the indices not yet drawn. Removing one per pass samples without
        // replacement, so no element is returned twice.
        for( int i = 0 ; i < list.Count ; i++ ) {
            randomIndexs.Add( i );
        }

        for( int i = 0, len = randomIndexs.Count ; i < len ; i++ ) {
            int _random = UnityEngine.Random.Range( 0 , randomIndexs.Count );
            var index = randomIndexs[_random];
            // Rejected candidates are removed too, so each element is tested at most once. For
            // example, with five items, two of them passing and count 3, only those two are
            // returned, in random order.
            if( condition == null || condition.Invoke(list[index]) == true ) { 
                result.Add( list[index] );
                if( result.Count == count ) {
                    break;
                }
            }
            randomIndexs.RemoveAt( _random );

            if( randomIndexs.Count == 0 ) {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Linear scan that returns the first element accepted by condition, or null; condition must be
    /// non-null when the list has items.
    /// </summary>
    public static T Find<T>( List<T> list , ConditionDel<T> condition ) where T : class {
        if( list == null || list.Count == 0 ) {
            return null;
        }
        for( int i = 0 ;i < list.Count;i++ ) {
            if( condition(list[i]) == true ) {
                return list[i];
            }
        }
        return null;
    }

    public static bool DisLess( Vector3 pos1 , Vector3 pos2 , float dis ) {
        // The comparison is strict, so a distance equal to dis returns false.
        return Vector3.Distance( pos1 , pos2 ) < dis;
    }
    /// <summary>
    /// 回傳json中的錯誤訊息
    /// 例如 400,{"error_message":"【Cheat detected】 Can't not to top battle."}
    /// http 會報 400 ， response 會是 {"error_message":"【Cheat detected】 Can't not to top battle."}
    /// 那回return會是 400,{"error_message":"【Cheat detected】 Can't not to top battle."}
    /// </summary>
    public static string GetErrorMessage( HTTPPacket packet ) {
        // Builds the HTTP status, a newline, then the error_message field parsed by MiniJSON. The
        // response must be a JSON object containing that key, or the cast or the lookup throws.
        string error = packet.status.ToString() + "\n";
        object obj = MiniJSON.Json.Deserialize( packet.response.ToString() );
        error += ((Dictionary<string , object>)obj)["error_message"];
        return error;
    }
    public static bool Equals ( float f1, float f2) {
        // Uses a looser fixed tolerance of 0.001, while IsFloatEquals uses 0.0001.
        return Mathf.Abs(f1 - f2) < 0.001f;
    }
    /// <summary>
    /// Y軸越低 越優先要呈現
    /// </summary>
    /// <param name="arry"></param>
    public static void BubbleSort( List<Character> arry) {
        // Sorts in place by ascending transform.position.z. Only strictly greater neighbours are
        // swapped, so characters with equal z keep their order.
        for( int i = 0; i < arry.Count; i++) {
            for( int j = 0; j < arry.Count - 1 - i; j++) {
                if( arry[j].transform.position.z > arry[j+1].transform.position.z) {
                    var temp = arry[j + 1];
                    arry[j + 1] = arry[j];
                    arry[j] = temp;
                }
            }
        }
    }
    /// <summary>
    /// 互轉字串為 Type
    /// </summary>
    /// <param name="typeName"></param>
    /// <returns></returns>
    public static Type StringToType( string typeName ) {
        // Type.GetType with a name that is not assembly-qualified searches only the calling
        // assembly and the core library, and returns null when the type is not found.
        return Type.GetType(typeName);
    }
}

/// <summary>
/// Extension helpers: a component lookup that searches only the direct child or path, without
/// recursion or logging, and a way to save and restore a SpriteRenderer's sorting layer and order
/// through LayerData.
/// </summary>
public static class ex {
    public static T FindChild<T>( this Transform t , string childName ) where T: Component {
        var findT = t.Find( childName );
        if( findT == null ) {
            return null;
        } else {
            return findT.GetComponent<T>();
        }
    }

    public static void ChangeLayer( this SpriteRenderer sr , LayerData data ) {
        sr.sortingLayerName = data.SortingLayerName;
        sr.sortingOrder = data.SortingOrder;
    }

    public static LayerData GetLayerData( this SpriteRenderer sr ) {
        return new LayerData( sr.sortingLayerName , sr.sortingOrder );
    }
}

/// <summary>
/// 輸出所讀變數
/// </summary>
public class OutputAll {
    public OutputAll() {
    }

    public override string ToString() {
        // Reflects over the public and non-public instance fields of the runtime type. A field
        // that holds an OutputAll is expanded through its own ToString, which nests that field's
        // block inside this one.
        string result = "---------" + Helper.GetTypeName(this.GetType()) + " : -----------";
        var allF = this.GetType().GetFields( BindingFlags.Instance | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
        foreach( var f in allF ) {
            var _fValue = f.GetValue( this );
            if( _fValue != null && _fValue is OutputAll ) {
                result += "\n    " + f.GetValue( this );
            } else {
                result += "\n    " + GetFieldName( f ) + " =  " + f.GetValue( this );
            }
        }
        result += "\n    ===========================";
        return result;
    }

    /// <summary>
    /// 自動把 k__BackingField 與 < , > 拿掉
    /// </summary>
    private string GetFieldName (FieldInfo f ) {
        // Auto-property backing fields are named like <Level>k__BackingField; removing the suffix
        // and the angle brackets leaves Level.
        string result = f.Name.Replace( "k__BackingField" , string.Empty );
        result = result.Replace( "<" , string.Empty );
        result = result.Replace( ">" , string.Empty );
        return result;
    }
}

public class DictionaryIntComparers : IEqualityComparer<Vector2> {  //類別 IEqualityComparer 實作
    public DictionaryIntComparers() { }
    /// <summary>
    /// Compares exact components. The hash is x*100+y truncated to int, so (3,7) hashes to 307, and
    /// integer coordinates with y from 0 to 99 get distinct hashes.
    /// </summary>
    public bool Equals( Vector2 v1 , Vector2 v2 ) {  //重定義 Equals
        if( v1.x != v2.x ) { return false; }
        if( v1.y != v2.y ) { return false; }
        return true;
    }

    public int GetHashCode( Vector2 obj ) { //重定義 GetHashCode
        return (int)(obj.x * 100 + obj.y);
    }
}
public class DictionaryEnumComparers : IEqualityComparer<PieceAniControl.Ani> {
    public DictionaryEnumComparers() { }
    /// <summary>
    /// Compares and hashes enum keys by their underlying integer value, so the hash matches
    /// equality.
    /// </summary>
    public bool Equals( PieceAniControl.Ani v1 , PieceAniControl.Ani v2 ) {  //重定義 Equals
        return v1 == v2;
    }

    public int GetHashCode( PieceAniControl.Ani obj ) { //重定義 GetHashCode
        return (int)obj;
    }
}
public class DictionaryWarpIDComparers : IEqualityComparer<WarpGrid.WarpID> {
    public DictionaryWarpIDComparers() { }
    /// <summary>
    /// Same pattern as the animation comparer, applied to WarpID keys.
    /// </summary>
    public bool Equals( WarpGrid.WarpID v1 , WarpGrid.WarpID v2 ) {  //重定義 Equals
        return v1 == v2;
    }

    public int GetHashCode( WarpGrid.WarpID obj ) { //重定義 GetHashCode
        return (int)obj;
    }
}
/// <summary>
/// Jitters the transform around defaultPos, with an amplitude that falls linearly from ShakeDis to
/// zero over the shake. For example, with ShakeDis 1 and a 1 s shake, halfway through each axis
/// offset is random within plus or minus 0.5.
/// </summary>
public class ShakeEffect : MonoBehaviour {
    private float nowTime;
    private float maxTime;
    public float ShakeDis = 1f;
    public float ShakeTime = 1f;

    private Vector3 defaultPos;

    void Start() {
        defaultPos = transform.position;
    }

    public void StartShake( float _time = -1f ) {
        // The rest position is captured only when no shake is running, so a new call during a
        // shake restarts the timer without adopting a jittered position as the base.
        if( nowTime <= 0f ) {
            defaultPos = transform.position;
        }

        // A duration of zero or less, including the default -1, falls back to ShakeTime.
        if( _time <= 0f ) {
            _time = ShakeTime;
        }

        nowTime = _time;
        maxTime = _time;
    }

    // Update is called once per frame
    void Update() {
        if( nowTime > 0 ) {
            nowTime -= Time.deltaTime;
            float _now = ((nowTime / maxTime) * ShakeDis);
            transform.position = defaultPos + new Vector3( UnityEngine.Random.Range( -_now , _now ) , UnityEngine.Random.Range( -_now , _now ) , UnityEngine.Random.Range( -_now , _now ) );

            if( nowTime <= 0 ) {
                // On the final frame the transform returns exactly to defaultPos, replacing that
                // frame's offset.
                transform.position = defaultPos;
            }
        }
    }
}
/// <summary>
/// This is a plain class, not a MonoBehaviour, so its owner must call Update once per frame.
/// </summary>
public class ShowFPS {

    private float accum = 0f;
    private int frames = 0;
    private float timeleft = 0f;
    private string format;

    public float updateInterval = 0.5f;

    public ShowFPS() {
        // The starting countdown copies updateInterval at construction; each later reset reads the
        // current value.
        timeleft = updateInterval;
    }

    public void Update() {
        timeleft -= Time.deltaTime;
        // Each frame adds an instant rate of timeScale/deltaTime, and the average is reported once
        // per interval. For example, 0.02 s frames at timeScale 1 add 50 each, so after 25 frames,
        // or 0.5 s, fps is 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;


        if( timeleft <= 0.0 ) {
            float fps = accum / frames;
            format = string.Format( "{0:F2} FPS" , fps );

            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
        // The value is posted every frame under the key fps; until the first interval ends, format
        // is still null.
        ShowMessage.Add( "fps" , format );
    }
}
