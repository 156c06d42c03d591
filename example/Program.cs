/*
 * Prints, for six modules, every old-to-new caption pair that DefinitionManager returns, then the
 * goods and customer field counts.
 */
using System;
using System.Data;

namespace Torvoza.Eip.Example
{
    /// <summary>
    /// Prints each module's caption pairs and the two field counts from the database named in FGS_DB.
    /// </summary>
    class Program
    {
        static void Main()
        {
            Print("goods", DefinitionManager.GetGoodsDefinitionTable());
            Print("customer", DefinitionManager.GetCustomerDefinitionTable());
            Print("supply", DefinitionManager.GetSupplyDefinitionTable());
            Print("businessman", DefinitionManager.GetBusinessManDefinitionTable());
            Print("Warehouse", DefinitionManager.GetWarehouseCustomTable());
            Print("CustomerVIP", DefinitionManager.GetCustomerVIPDefinitionTable());
            // The count need not be the stored option: the tests show a plug-in replacing the
            // goods count and a customer count raised to twenty.
            Console.WriteLine("goods fields: " + DefinitionManager.GetGoodsDefinitionCount());
            Console.WriteLine("customer fields: " + DefinitionManager.GetCustomerDefinitionCount());
        }

        /// <summary>
        /// Each row needs OldCaption and Caption columns, because the DataRow name indexer throws
        /// when a column is missing.
        /// </summary>
        static void Print(string Module, DataTable Table)
        {
            foreach (DataRow Row in Table.Rows)
            {
                Console.WriteLine(Module + ": " + Row["OldCaption"] + " = " + Row["Caption"]);
            }
        }
    }
}
