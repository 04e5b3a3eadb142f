/*
 * Holds one reward or object as a kind/id/value triple and offers static lookups that turn such a
 * triple into a display name or a sprite path. Names for characters, items and collections come
 * from DataManager master lists searched with GetDataFromList; the fixed kinds use literal labels
 * or constant paths. Master-list lookups that miss log an error and return an empty string instead
 * of throwing.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// オブジェクトの情報
/// </summary>
public class ObjData {

    /// <summary>
    /// obj_kind is compared against ObjKind values cast to int; obj_id only matters for the
    /// character, item and collection kinds.
    /// </summary>
    public int obj_kind { get; set; }
    public int obj_id { get; set; }
    public int obj_value { get; set; }

    public ObjData() {
    }

    /// <summary>
    /// オブジェクト名を取得
    /// </summary>
    /// <param name="data">オブジェクトの情報</param>
    public static string ObjNameFromObjData(ObjData data) {
        // Starts empty, so a failed item lookup or an unknown kind returns ""; data must be
        // non-null because obj_kind is read directly.
        string ans = string.Empty;

        switch (data.obj_kind) {
            case (int)ObjKind.KIND_HEART: {
                    ans = "ハート";
                    break;
                }

            case (int)ObjKind.KIND_HEART_RQUEST: {
                    ans = "ハート要請";
                    break;
                }

            // KIND_COIN gets the star label and KIND_CREDIT the coin label, matching the star and
            // coin icons GetSpritePath chooses for them.
            case (int)ObjKind.KIND_COIN: {
                    ans = "スター";
                    break;
                }

            case (int)ObjKind.KIND_CREDIT: {
                    ans = "コイン";
                    break;
                }

            // Characters resolve through GetCharaName and collections through the master-id
            // overload of GetCollectionName, each returning "" when the id is absent.
            case (int)ObjKind.KIND_CHARACTER: {
                    ans = GetCharaName(data.obj_id);
                    break;
                }

            case (int)ObjKind.KIND_ITEM: {
                    MasterItem masterItem = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataFromList<MasterItem>(masterItemData => {
                        return masterItemData.id == data.obj_id;
                    });

                    // A null result is treated as no match: an error is logged and the name stays
                    // empty.
                    if (masterItem == null) {
                        Debug.LogError("Wrong obj_id in Item");
                        break;
                    }

                    ans = masterItem.name;

                    break;
                }
            case (int)ObjKind.KIND_COLLECTION: {
                    ans = GetCollectionName(data.obj_id);
                    break;
                }
            default: {
                    // Unknown kinds log an error here, whereas GetSpritePath returns "" for them
                    // silently.
                    Debug.LogError("Wrong obj_kind!");
                    break;
                }
        }

        return ans;
    }

    /// <summary>
    /// コレクション名を取得
    /// </summary>
    /// <param name="kind">コレクション種別</param>
    /// <param name="collectionID">コレクションID</param>
    public static string GetCollectionName(CollectionKind kind, int collectionID) {
        // Looks up by the kind plus collection_id pair, whereas the overload below matches the
        // master row id; both pass the found name through CharacterList.FetchCatName.
        MasterCollection masterCollection = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataFromList<MasterCollection>(
            masterCollectionData => {
                return masterCollectionData.kind == (int)kind && masterCollectionData.collection_id == collectionID;
            });
        if (masterCollection == null) {
            Debug.LogError("No Collection Data\n" + kind + " collection_id " + collectionID);
            return string.Empty;
        }

        return CharacterList.FetchCatName(masterCollection.name);
    }
    /// <summary>
    /// コレクション名を取得
    /// </summary>
    /// <param name="ID">マスターのID</param>
    public static string GetCollectionName(int ID) {
        MasterCollection masterCollection = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataFromList<MasterCollection>(
            masterCollectionData => {
                return masterCollectionData.id == ID;
            });
        if (masterCollection == null) {
            Debug.LogError("No Collection Data\nid " + ID);
            return string.Empty;
        }

        return CharacterList.FetchCatName(masterCollection.name);
    }

    /// <summary>
    /// キャラクター名を取得
    /// </summary>
    /// <param name="catID">キャラクターID</param>
    public static string GetCharaName(int catID) {
        // Returns the master name as stored, without the CharacterList.FetchCatName step that the
        // collection lookups apply.
        MasterCharacter masterChara = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataFromList<MasterCharacter>(mChara => {
            return mChara.id == catID;
        });
        if (masterChara == null) {
            Debug.LogError("No Chara Data\nID " + catID);
            return string.Empty;
        }

        return masterChara.name;
    }

    #region Sprite Path

    /// <summary>
    /// The {0:Dn} placeholders zero-pad the id to n digits; for example, catID 7 gives icon_cat_007
    /// and collection 12 gives canbatch_0012.
    /// </summary>
    private const string PATH_SPRITE_HEART = "Images/Icons/UI_Icon02_life";
    private const string PATH_SPRITE_STAR = "Images/Icons/UI_Icon03_cost";
    private const string PATH_SPRITE_COIN = "Images/Icons/UI_Icon01_coin";
    private const string PATH_SPRITE_CHARA_ICON = "Images/CharacterIcon/icon_cat_{0:D3}";
    private const string PATH_SPRITE_PLAYER_ICON = "Images/CharacterIcon/icon_chara_{0:D2}";
    private const string PATH_SPRITE_CANBATCH = "Images/CanbatchIcon/canbatch_{0:D4}";
    private const string PATH_SPRITE_TREASURE = "Images/TreasureIcon/treasure_{0:D3}";

    /// <summary>
    /// オブジェクトの情報から、Spriteのパスを取得
    /// </summary>
    /// <param name="data">オブジェクトの情報</param>
    public static string GetSpritePath(ObjData data) {
        // obj_kind is cast to ObjKind, so a value outside the enum reaches the default case and
        // yields "".
        return GetSpritePath((ObjKind)data.obj_kind, data.obj_id);
    }

    /// <summary>
    /// 貰うものから、Spriteのパスを取得
    /// </summary>
    /// <param name="kind">オブジェクト種別</param>
    /// <param name="id">オブジェクトID</param>
    public static string GetSpritePath(ObjKind kind, int id = 0) {
        string ans = string.Empty;

        // Heart and heart-request share one icon, and unknown kinds return "" without logging.
        switch (kind) {
            case ObjKind.KIND_HEART: {
                    ans += PATH_SPRITE_HEART;
                    break;
                }

            case ObjKind.KIND_HEART_RQUEST: {
                    ans += PATH_SPRITE_HEART;
                    break;
                }

            case ObjKind.KIND_COIN: {
                    ans += PATH_SPRITE_STAR;
                    break;
                }

            case ObjKind.KIND_CREDIT: {
                    ans += PATH_SPRITE_COIN;
                    break;
                }

            case ObjKind.KIND_CHARACTER: {
                    ans += GetCharaIconPath(id);
                    break;
                }

            case ObjKind.KIND_ITEM: {
                    // Item id 0 yields ""; other ids are cast to Item and resolved by
                    // PuzzleBaseSetting.ItemSpritePath.
                    if (id != 0) {
                        ans += PuzzleBaseSetting.ItemSpritePath((Item)id);
                    }
                    break;
                }
            case ObjKind.KIND_COLLECTION: {
                    ans += GetCollectionIconPath(id);
                    break;
                }

            default: {
                    break;
                }
        }

        return ans;
    }

    /// <summary>
    /// 猫のアイコンを取得
    /// </summary>
    /// <param name="catID">キャラクターID</param>
    public static string GetCharaIconPath(int catID) {
        // ID 0 returns "" rather than a path ending in 000.
        if (catID == 0) {
            return string.Empty;
        }
        return string.Format(PATH_SPRITE_CHARA_ICON, catID);
    }

    /// <summary>
    /// プレーヤーアイコンを取得
    /// </summary>
    /// <param name="type">性別</param>
    public static string GetCharaIconPath(SexType type) {
        // The SexType value is formatted with two digits, so a value of 1 gives icon_chara_01.
        return string.Format(PATH_SPRITE_PLAYER_ICON, (int)type);
    }

    /// <summary>
    /// コレクションのアイコンを取得
    /// </summary>
    /// <param name="ID">マスターのID</param>
    public static string GetCollectionIconPath(int ID) {
        MasterCollection masterCollection = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataFromList<MasterCollection>(
            masterCollectionData => {
                return masterCollectionData.id == ID;
            });
        if (masterCollection == null) {
            Debug.LogError("No Collection Data\nID:" + ID);
            return string.Empty;
        }

        // Resolves the master row first, then delegates with its kind and collection_id, so a
        // missing row and an unsupported kind both end in "".
        return GetCollectionIconPath((CollectionKind)masterCollection.kind, masterCollection.collection_id);
    }

    /// <summary>
    /// コレクションのアイコンを取得
    /// </summary>
    /// <param name="collectionKind">コレクション種別</param>
    /// <param name="collectionID">コレクションID</param>
    public static string GetCollectionIconPath(CollectionKind collectionKind, int collectionID) {
        // Only Batch and Treasure have icon paths; any other CollectionKind falls through to "".
        switch (collectionKind) {
            case CollectionKind.Batch: {
                    return string.Format(PATH_SPRITE_CANBATCH, collectionID);
                }
            case CollectionKind.Treasure: {
                    return string.Format(PATH_SPRITE_TREASURE, collectionID);
                }
        }
        return string.Empty;
    }

    #endregion
}
