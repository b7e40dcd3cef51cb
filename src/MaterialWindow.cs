/*
 * Lists the entries of one rechange group in a grid. Translate reads the group ID from its
 * parameters and loads the entries. OnShowInterface then sizes the grid, and OnFillGridItem fills
 * each row with one entry plus the window's shared label and sprite pools.
 */
using UnityEngine;
using System.Collections;
using Game.Extension;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;
using System.Collections.Generic;

public class MaterialWindow : InterfaceWindow
{
    public UIScrollViewEx scrollView;
    public UIGridEx itemGrid;

    /// <summary>
    /// Null until Translate loads a group; OnShowInterface checks for that.
    /// </summary>
    List<RechangeData> rechangeList;

    /// <summary>
    /// Owned by the window and handed to every row, so all rows draw from the same label and sprite
    /// pools.
    /// </summary>
    private Queue<UILabel> labelPool;
    private Queue<UISprite> spritePool;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        itemGrid._GridItemPrefab = "GUI/Widget/MaterialGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;

        // label and sprite pool
        labelPool = new Queue<UILabel>();
        spritePool = new Queue<UISprite>();
    }

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        // A missing ID falls back to 0.
        uint rechangeGropuID = parameters.Get<uint>("ID", 0);

        this.rechangeList = TSingleton<DataManager>._Get.GetRechangeData(rechangeGropuID);
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();
        // With no list loaded, the grid is recycled rather than created, so no stale rows remain.
        if (null == rechangeList)
        {
            itemGrid.Recycle();
        }
        else
        {
            itemGrid.Create(scrollView, rechangeList.Count);
        }
    }

    void OnFillGridItem(UIGridItem gridItem)
    {
        MaterialGridItem materialItem = gridItem.GetComponent<MaterialGridItem>();
        materialItem.SetPool(labelPool, spritePool);

        // The row's index selects its entry in rechangeList, whose size set the row count in
        // OnShowInterface.
        RechangeData rechangeData = rechangeList[gridItem.index];
        materialItem.SetMaterial(ref rechangeData);
    }
}
