/*
 * Checks that the bundled AppIDs asset, for whichever platform it selects, holds a non-empty
 * InternalCrossPromotionID string and a non-empty MarketplaceSKU list in which every entry is
 * non-empty. Both tests read through the static lookups, so they fail when the asset is missing or
 * its platform name matches no entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppIDsUnitTest : UnitTest.TestCase
{

    [UnitTest.UnitTestMethod]
    public void validate_string_id()
    {
        string cross_promotion_id = AppIDs.get_string_id(ValidAppIDs.InternalCrossPromotionID);

        UnitTest.Assert.isTrue(!string.IsNullOrEmpty(cross_promotion_id), "App IDs string id check");
    }

    [UnitTest.UnitTestMethod]
    public void validate_string_id_list()
    {
        List<string> sku_list = AppIDs.get_string_id_list(ValidAppIDs.MarketplaceSKU);

        UnitTest.Assert.isNotNull(sku_list, "App IDs string list check");
        UnitTest.Assert.isTrue(sku_list.Count > 0, "App IDs string list length check" );

        foreach (string string_sku_id in sku_list)
        {
            UnitTest.Assert.isTrue(!string.IsNullOrEmpty(string_sku_id), "AppIds, string list contents check" );
        }
    }
}
