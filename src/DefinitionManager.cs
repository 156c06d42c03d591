/*
 * Loads caption mappings (OldCaption to Caption) from ReportOutputItemCustomize for six module
 * types, and works out how many definition fields goods and customers use. Each table getter
 * queries on its first call, keeps its own copy of the result and returns that same DataTable
 * afterwards. The two count getters read a value from Options, let a plugin-supplied
 * DefinitionManagerExtendObject replace it with any positive value, and raise the result to at
 * least 20. All results are held in static fields, and this class never clears them.
 */
using System.Data;
using PluginManager;
using Torvoza.Core;

namespace Torvoza.Eip
{
    using Fgs = Torvoza.Fgs.Agent;

    /// <summary>
    /// Base type that a plugin can subclass to change the field counts. The base methods return
    /// null; the count getters use an override only when its value converts to a positive int.
    /// </summary>
    public class DefinitionManagerExtendObject
    {
        public virtual object GoodsDefinitionCountExtend()
        {
            return null;
        }

        public virtual object CustomerDefinitionCountExtend()
        {
            return null;
        }
    }

    public class DefinitionManager
    {
        /// <summary>
        /// Lazily filled caches, one per module type; null means the table has not been loaded yet.
        /// </summary>
        static DataTable _DtGoodsDefinition;
        static DataTable _DtCustomerDefinition;
        static DataTable _DtSupplyDefinition;
        static DataTable _DtBusinessManDefinition;
        static DataTable _DtWarehouseCustom;
        static DataTable _DtCustomerVIPDefinition;

        /// <summary>
        /// Zero means the count has not been computed yet. A computed count is never below 20, so
        /// each count is worked out only once.
        /// </summary>
        static int _nGoodsDefinitionCount = 0;
        static int _nCustomerDefinitionCount = 0;

        /// <summary>
        /// Holds the plugin found by the most recent count lookup. Each count getter replaces it.
        /// </summary>
        static DefinitionManagerExtendObject _DefinitionManagerExtendObject;

        /// <summary>
        /// 使用的單位參數設定、自訂欄位名稱設定
        /// </summary>
        public static DataTable GetGoodsDefinitionTable()
        {
            if (_DtGoodsDefinition == null)
            {
                // Only rows where both OldCaption and Caption are non-empty are kept, and only the
                // first table of the returned DataSet is used.
                DataTable _Table = Fgs.Generic.GetTableData(
                    "ReportOutputItemCustomize", "OldCaption, Caption", 
                    " AND (ModuleType = 'goods') AND (Caption <> '') AND (OldCaption <> '')"
                    ).Tables[0];
                // The table is copied because a DataTable can belong to only one DataSet, and the
                // original already belongs to the DataSet the query returned.
                DataSet DS = new DataSet();
                DS.Tables.Add(_Table.Copy());
                _DtGoodsDefinition = DS.Tables[0];
            }

            return _DtGoodsDefinition;
        }

        /// <summary>
        /// 使用的單位參數設定、自訂欄位名稱設定
        /// </summary>
        public static DataTable GetCustomerDefinitionTable()
        {
            if (_DtCustomerDefinition == null)
            {
                // Same query as the goods table, filtered to the customer module.
                DataTable _Table = Fgs.Generic.GetTableData(
                    "ReportOutputItemCustomize", "OldCaption, Caption",
                    " AND (ModuleType = 'customer') AND (Caption <> '') AND (OldCaption <> '')"
                    ).Tables[0];
                DataSet DS = new DataSet();
                DS.Tables.Add(_Table.Copy());
                _DtCustomerDefinition = DS.Tables[0];
            }

            return _DtCustomerDefinition;
        }

        /// <summary>
        /// 使用的單位參數設定、自訂欄位名稱設定
        /// </summary>
        public static DataTable GetSupplyDefinitionTable()
        {
            if (_DtSupplyDefinition == null)
            {
                // Same query, filtered to the supply module.
                DataTable _Table = Fgs.Generic.GetTableData(
                    "ReportOutputItemCustomize", "OldCaption, Caption",
                    " AND (ModuleType = 'supply') AND (Caption <> '') AND (OldCaption <> '')"
                    ).Tables[0];
                DataSet DS = new DataSet();
                DS.Tables.Add(_Table.Copy());
                _DtSupplyDefinition = DS.Tables[0];
            }

            return _DtSupplyDefinition;
        }

        /// <summary>
        /// 使用的單位參數設定、自訂欄位名稱設定
        /// </summary>
        public static DataTable GetBusinessManDefinitionTable()
        {
            if (_DtBusinessManDefinition == null)
            {
                DataTable _Table = Fgs.Generic.GetTableData(
                    "ReportOutputItemCustomize", "OldCaption, Caption",
                    " AND (ModuleType = 'businessman') AND (Caption <> '') AND (OldCaption <> '')"
                    ).Tables[0];
                DataSet DS = new DataSet();
                DS.Tables.Add(_Table.Copy());
                _DtBusinessManDefinition = DS.Tables[0];
            }

            return _DtBusinessManDefinition;
        }

        /// <summary>
        /// 使用的單位參數設定、自訂欄位名稱設定
        /// </summary>
        public static DataTable GetWarehouseCustomTable()
        {
            if (_DtWarehouseCustom == null)
            {
                // Same query, filtered to the Warehouse module.
                DataTable _Table = Fgs.Generic.GetTableData(
                    "ReportOutputItemCustomize", "OldCaption, Caption",
                    " AND (ModuleType = 'Warehouse') AND (Caption <> '') AND (OldCaption <> '')"
                    ).Tables[0];
                DataSet DS = new DataSet();
                DS.Tables.Add(_Table.Copy());
                _DtWarehouseCustom = DS.Tables[0];
            }

            return _DtWarehouseCustom;
        }

        /// <summary>
        /// 使用的單位參數設定、自訂欄位名稱設定
        /// </summary>
        public static DataTable GetCustomerVIPDefinitionTable()
        {
            if (_DtCustomerVIPDefinition == null)
            {
                DataTable _Table = Fgs.Generic.GetTableData(
                    "ReportOutputItemCustomize", "OldCaption, Caption",
                    " AND (ModuleType = 'CustomerVIP') AND (Caption <> '') AND (OldCaption <> '')"
                    ).Tables[0];
                DataSet DS = new DataSet();
                DS.Tables.Add(_Table.Copy());
                _DtCustomerVIPDefinition = DS.Tables[0];
            }

            return _DtCustomerVIPDefinition;
        }
        
        /// <summary>
        /// 商品使用的單位欄位Count
        /// </summary>
        public static int GetGoodsDefinitionCount()
        {
            if (_nGoodsDefinitionCount == 0)
            {
                // Example: an Options value of 12 with no plugin gives 20, and a value of 30 gives
                // 30.
                int count = ConvertService.ConvertToInt(Fgs.Generic.GetScaleData("Options", "Name", "GoodsInfoDefinitionCount", "Data"));

                // The plugin is looked up by type name. The explicit cast throws if the returned
                // object is not a DefinitionManagerExtendObject.
                _DefinitionManagerExtendObject = (DefinitionManagerExtendObject)new PluginManager.PluginManager().GetBaseType(typeof(DefinitionManagerExtendObject).Name);

                if (_DefinitionManagerExtendObject != null)
                {
                    int Temp = ConvertService.ConvertToInt(_DefinitionManagerExtendObject.GoodsDefinitionCountExtend());
                    // A plugin value of zero or less leaves the Options count in place. Example:
                    // Options 30 with plugin 40 gives 40, and with plugin 0 gives 30.
                    if (Temp > 0) count = Temp;
                }

                // Floor of 20, so a missing or small setting still yields 20 fields.
                if (count < 20) count = 20;
                _nGoodsDefinitionCount = count;
            }
            return _nGoodsDefinitionCount;
        }

        /// <summary>
        /// 客戶使用的單位欄位Count
        /// </summary>
        public static int GetCustomerDefinitionCount()
        {
            if (_nCustomerDefinitionCount == 0)
            {
                // Same rule as the goods count, but reads the CustomerInfoDefinitionCount option
                // and the customer override. Example: Options 25 with plugin null gives 25.
                int count = ConvertService.ConvertToInt(Fgs.Generic.GetScaleData("Options", "Name", "CustomerInfoDefinitionCount", "Data"));

                _DefinitionManagerExtendObject = (DefinitionManagerExtendObject)new PluginManager.PluginManager().GetBaseType(typeof(DefinitionManagerExtendObject).Name);

                if (_DefinitionManagerExtendObject != null)
                {
                    int Temp = ConvertService.ConvertToInt(_DefinitionManagerExtendObject.CustomerDefinitionCountExtend());
                    if (Temp > 0) count = Temp;
                }
                // The same floor of 20 keeps the cached value above zero.
                if (count < 20) count = 20;
                _nCustomerDefinitionCount = count;
            }
            return _nCustomerDefinitionCount;
        }
    }

}
