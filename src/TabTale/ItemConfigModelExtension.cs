/*
 * Extension methods that read dress-up item data out of an ItemConfigModel. Per-item metadata
 * comes from a GeniricPropertyDataExtension built from the item's first property. Each
 * single-value getter falls back to a default (empty string, -1 or false) when the item has no
 * properties. Asset paths come from the item's assets, filtered by a DressAssetType name. The list
 * queries compare these metadata strings with enum names, and the TallenorAssetData builders
 * combine version, index, category, color, lock flag and the model, material and icon paths into
 * one record per item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;

namespace TabTale
{
    public static  class ItemConfigModelExtension
    {
        public static GeniricPropertyDataExtension GetGeniricPropertyDataExtension(this ItemConfigModel _this,string itemId)
        {
            // Only properties[0] is read. An item with an empty properties list yields null, which
            // every getter below turns into its default. GetItem is called twice: once for the
            // count and once for the id.
            return _this.GetItem(itemId).properties.Count <= 0 ? null:new GeniricPropertyDataExtension(_this.GetItem(itemId).properties[0].id);
        }
        public static string GetOwnerPerson(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension = _this.GetGeniricPropertyDataExtension(itemId);
            return dataExtension == null ? string.Empty : dataExtension.person;
        }
        public static int GetVersion(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension = _this.GetGeniricPropertyDataExtension(itemId);
            return dataExtension == null ? -1 :dataExtension.version;
        }
        public static string GetBasicType(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension =_this.GetGeniricPropertyDataExtension(itemId);
            return dataExtension == null ? string.Empty :dataExtension.basicType;
        }
        public static string GetAssetColorType(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension = _this.GetGeniricPropertyDataExtension(itemId);
            return dataExtension ==null ? string.Empty: dataExtension.colorType;
        }
        public static bool GetLockDefault(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension = _this.GetGeniricPropertyDataExtension(itemId);
            // A nonzero lockDefault counts as locked, and a missing property block counts as
            // unlocked.
            return dataExtension != null && dataExtension.lockDefault != 0;
        }
        public static List<string> GetAssetDataTags(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension = _this.GetGeniricPropertyDataExtension(itemId);
            // With no property data the tag string is empty, and Split then yields one empty
            // element, so the list holds a single "" rather than being empty. Example:
            // "party_summer" gives ["party", "summer"].
            string tags = dataExtension == null ? string.Empty : dataExtension.tag;
            List<string> tagList = new List<string>();
            string[] tag = tags.Split('_');
            foreach (string item in tag)
            {
                tagList.Add(item);
            }
            return tagList;
        }
        public static string GetAssetScene(this ItemConfigModel _this, string itemId)
        {
            GeniricPropertyDataExtension dataExtension = _this.GetGeniricPropertyDataExtension(itemId);
            return dataExtension == null?  string.Empty: dataExtension.scene;
        }
        public static List<AssetData> GetAssetDatas(this ItemConfigModel _this, string itemId,DressAssetType assetType)
        {
            // Returns null, not an empty list, when the item has no assets at all. When the item
            // has assets but none match, the result is an empty list.
            if (_this.GetAssets(itemId).Count == 0)
            {
                return null;
            }
            // An asset matches when its id equals the enum member's name; for example,
            // DressAssetType.Icon matches id "Icon".
            return _this.GetAssets(itemId).Where(item => { return item.id == assetType.ToString(); }).ToList();
        }
        public static List<string> GetAssetDataPaths(this ItemConfigModel _this, string itemId,DressAssetType assetType)
        {
            List<AssetData> assetDatas = _this.GetAssetDatas(itemId, assetType);
            // Turns the null case from GetAssetDatas into an empty list, so callers can call
            // ToArray directly. Each path is the matching asset's value.
            return assetDatas == null ? new List<string>() : assetDatas.Select(item => item.value).ToList();
        }
		public static List<ItemConfigData> GetItemsByIapConfigId(this ItemConfigModel _this, string pIapConfigId)
		{
            // Exact, case-sensitive string comparison on iapConfigId.
            return _this.GetAllItems().Where(item => { return item.iapConfigId == pIapConfigId; }).ToList();
		}
        public static List<ItemConfigData> GetItemsByBasicType(this ItemConfigModel _this, System.Enum basicType)
        {
            // Items without property data have an empty basic type and are excluded. The property
            // block is rebuilt up to twice per item.
            return _this.GetAllItems().Where(item => { return !string.IsNullOrEmpty( _this.GetBasicType(item.id)) && _this.GetBasicType(item.id) == basicType.ToString(); }).ToList();
        }
        public static List<ItemConfigData> GetItemsByPerson(this ItemConfigModel _this,System.Enum personType)
        {
            // Same filter as GetItemsByBasicType but on the owner person, and it scans
            // GetAllConfigs instead of GetAllItems.
            return _this.GetAllConfigs().Where(item => { return !string.IsNullOrEmpty(_this.GetOwnerPerson(item.id)) && _this.GetOwnerPerson(item.id) == personType.ToString(); }).ToList();

        }
        public static IEnumerable<ItemConfigData> GetItemsByPersonAndBasicType(this ItemConfigModel _this,System.Enum personType,System.Enum basicType)
        {
            // Returns a deferred Where query. Nothing is evaluated until enumeration, and each
            // enumeration re-reads the configs and the property data of every item.
            return _this.GetAllConfigs().Where(item => { return  !string.IsNullOrEmpty(_this.GetBasicType(item.id)) && !string.IsNullOrEmpty(_this.GetOwnerPerson(item.id)) &&  _this.GetBasicType(item.id) == basicType.ToString()  && _this.GetOwnerPerson(item.id)==personType.ToString(); } );

        }
        public static List<TallenorAssetData> GetTallenorAssetDatasByCategory(this ItemConfigModel _this, System.Enum category)
        {
            // Item ids in the category, sorted by ascending index. OrderBy is stable, so items
            // with equal indexes keep the order from GetItemsByCategory.
            List<string> items = _this.GetItemsByCategory(category).OrderBy(item => { return item.index; } ).Select(item => { return item.id; }).ToList();
            List<TallenorAssetData> pieces = new List<TallenorAssetData>();
            foreach (string piece in items)
            {
                TallenorAssetData assetsData = new TallenorAssetData();
                assetsData.targetAssetId = piece;
                assetsData.targetVersion = _this.GetVersion(piece);
                assetsData.targetIndex = _this.GetIndex(piece);
                // Enum.Parse throws if the stored category or color string is not a member name of
                // the target enum. An item with no property data gives an empty color string,
                // which fails here, so every item in the category must carry a valid color type.
                assetsData.targetCategoryType = (AssetCategoryType)System.Enum.Parse(typeof(AssetCategoryType), _this.GetCategory(piece));
               assetsData.targetColorType = (AssetColorType)System.Enum.Parse(typeof(AssetColorType), _this.GetAssetColorType(piece));
                assetsData.lockDefault = _this.GetLockDefault(piece);
                // Model, material and icon paths all come from the same asset list, filtered by
                // the asset id names.
                assetsData.targetSMRPaths = _this.GetAssetDataPaths(piece, DressAssetType.Model).ToArray();
                assetsData.targetMatPaths = _this.GetAssetDataPaths(piece, DressAssetType.Material).ToArray();
                assetsData.targetIconPaths = _this.GetAssetDataPaths(piece, DressAssetType.Icon).ToArray();
                pieces.Add(assetsData);
            }
            return pieces;
        }
        /// <summary>
        /// Same field mapping as in GetTallenorAssetDatasByCategory, with the same Enum.Parse
        /// precondition on category and color.
        /// </summary>
        public static TallenorAssetData GetTallenorAssetDataById(this ItemConfigModel _this, string pId)
        {
            TallenorAssetData assetsData = new TallenorAssetData();
            assetsData.targetAssetId = pId;
            assetsData.targetVersion = _this.GetVersion(pId);
            assetsData.targetIndex = _this.GetIndex(pId);
            assetsData.targetCategoryType = (AssetCategoryType)System.Enum.Parse(typeof(AssetCategoryType), _this.GetCategory(pId));
            assetsData.targetColorType = (AssetColorType)System.Enum.Parse(typeof(AssetColorType), _this.GetAssetColorType(pId));
            assetsData.lockDefault = _this.GetLockDefault(pId);
            assetsData.targetSMRPaths = _this.GetAssetDataPaths(pId, DressAssetType.Model).ToArray();
            assetsData.targetMatPaths = _this.GetAssetDataPaths(pId, DressAssetType.Material).ToArray();
            assetsData.targetIconPaths = _this.GetAssetDataPaths(pId, DressAssetType.Icon).ToArray();
            return assetsData;
        }
        public static TallenorAssetData GetBasicAssetDataByCategory(this ItemConfigModel _this, System.Enum category)
        {
            // Candidates are the items whose basic type is "Basic" (the name of
            // AssetBasicType.Basic), taken in GetAllItems order.
            List<ItemConfigData> items = _this.GetItemsByBasicType( AssetBasicType.Basic);
            string  id= string.Empty;
            foreach (ItemConfigData item in items)
            {
                // The first candidate whose category equals the enum name wins, and later matches
                // are ignored.
                if (item.category==category.ToString()) {
                    id = item.id;
                    break;
                }
            }
            TallenorAssetData assetData = null;
            // Null when no basic item exists for the category; otherwise the full record built by
            // GetTallenorAssetDataById.
            if(!string.IsNullOrEmpty(id))
                assetData=_this.GetTallenorAssetDataById(id);
            return assetData;
        }
        public static TallenorAssetData GetBasicAssetDataByCategoryAndIndex(this ItemConfigModel _this, System.Enum category)
        {
            // Builds records for the whole category, so any item there that fails Enum.Parse
            // throws, even if it is not the one returned.
            List<TallenorAssetData> datas = _this.GetTallenorAssetDatasByCategory(category);
            TallenorAssetData assetData = null;
            foreach (TallenorAssetData item in datas) {

                // The list is sorted by index, so this returns the first record with index 0, or
                // null when no record has that index.
                if (item.targetIndex == 0)
                {

                    assetData = item;
                    break;
                }
            }
            return assetData;
        }
        public static IEnumerable<ItemConfigData> GetItemsByCategoryAndScene(this ItemConfigModel _this, System.Enum category, System.Enum scene)
        {
            // Deferred query. Items without property data have an empty scene and never equal an
            // enum name.
            return _this.GetItemsByCategory(category).Where(item => { return _this.GetAssetScene(item.id) == scene.ToString(); });
        }



    }
}
