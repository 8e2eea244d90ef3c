/*
 * On enable, groups the billboard items by BillboardType and fills each group from that type's
 * billboard data. Each item gets the data's Android link and the sprite whose name matches the
 * data's sprite value, and items of a type with no data are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillboardManager : MonoBehaviour
{
    public BillboardSettings billboardSettings;

    public List<BillboardItem> _billboardItems;

    public List<Sprite> _billboardSprites;

    private void OnEnable()
    {
        UpdateBannersState();
    }

    private void UpdateBannersState()
    {
        foreach (BillboardType billboardType in Enum.GetValues(typeof(BillboardType)))
        {
            var items = _billboardItems.FindAll(b => b != null && b.billboardType == billboardType);

            var billBoardData = billboardSettings.GetBillboardDataByType(billboardType);
            
            for (var i = 0; i < items.Count; i++)
            {
                if (billBoardData.Count < 1)
                {
                    items[i].gameObject.SetActive(false);
                    continue;
                }

                // Data is handed out round-robin: with 2 entries, items 0, 1, 2 get entries 0, 1,
                // 0. The i == 0 branch yields the same index as the modulo.
                var data = billBoardData[i == 0 ? i: i % (billBoardData.Count)];
                var link = string.Empty;
                link = data.androidLink;
                items[i].SetModel(link, _billboardSprites.Find(x => x.name == data.sprite.ToString()));
            }
        }
    }
}
