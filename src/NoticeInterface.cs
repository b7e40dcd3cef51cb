/*
 * Downloads the game notice file when the page is shown and fills a grid with the notices it
 * accepts. NoticeChecking fetches GameNotice.txt from the asset root. ActivateContent parses the
 * text as a JSON array and picks out each entry's message. FillOneNotice then adds one
 * NoticeGridItem per message, sharing one label pool, one sprite pool and one link source across
 * all items. Empty input, a parse exception or no usable entries closes the page.
 */
using Game.Context;
using Game.Data;
using Game.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticeInterface : InterfacePage
{
  public UIScrollViewEx scrollView;
  public UIGridEx itemGrid;
  public Font labelFont;
  private Queue<UILabel> labelPool;
  private Queue<UISprite> spritePool;
  private NoticeLinkSource linkSource;

  protected override void BeforeStart()
  {
    base.BeforeStart();
    this.itemGrid._GridItemPrefab = "GUI/Widget/NoticeGridItem";
    this.itemGrid._GridType = GRID_TYPE.NORMAL;
    // The grid is set up once here; its row height is the minimum notice font size.
    this.itemGrid._ExtraItemCount = 10;
    this.itemGrid.cellHeight = Constant._Min_NoticeFontSize;
    this.itemGrid.Create(this.scrollView, 40, false);
    this.linkSource = new NoticeLinkSource();
    this.labelPool = new Queue<UILabel>();
    this.spritePool = new Queue<UISprite>();
    // The content stays hidden until ActivateContent has at least one notice to show.
    NGUITools.SetActiveSelf(this._TweenTarget, false);
  }

  public override void OnShowInterface()
  {
    base.OnShowInterface();
    this.StartCoroutine(this.NoticeChecking());
  }

  private void ActivateContent(string content)
  {
    try
    {
      // Expects an array of arrays. In each inner array, index 2 holds the message text, index 5 a
      // platform value and index 6 a server value, and missing values read as 0 or an empty
      // string.
      ArrayList arrayList = MiniJSON.jsonDecode(content) as ArrayList;
      if (arrayList == null || arrayList.Count <= 0)
      {
        InterfaceManager.CloseInterface((Interface) this);
      }
      else
      {
        List<string> stringList = new List<string>();
        for (int index = 0; index < arrayList.Count; ++index)
        {
          // Entries that are not arrays are skipped.
          ArrayList source = HashParameters.Get<ArrayList>(arrayList, index, (ArrayList) null);
          if (source != null)
          {
            uint platforms = HashParameters.Get<uint>(source, 5, 0U);
            uint servers = HashParameters.Get<uint>(source, 6, 0U);
            if (!this.IsFilteredByServer(servers) && !this.IsFilteredByPlatform(platforms))
              stringList.Add(HashParameters.Get<string>(source, 2, string.Empty));
          }
        }
        if (stringList.Count <= 0)
        {
          InterfaceManager.CloseInterface((Interface) this);
        }
        else
        {
          // At most 20 notices are added: of 25 accepted notices, only the first 20 appear.
          int val1 = Mathf.Min(stringList.Count, 20);
          NGUITools.SetActiveSelf(this._TweenTarget, true);
          for (int index = 0; index < val1; ++index)
            this.FillOneNotice(stringList[index]);
        }
      }
    }
    catch (Exception)
    {
      // Any exception while parsing or filling closes the page.
      InterfaceManager.CloseInterface((Interface) this);
    }
  }

  private bool IsFilteredByServer(uint servers)
  {
    return false;
  }

  private bool IsFilteredByPlatform(uint platforms)
  {
    return false;
  }

  private IEnumerator NoticeChecking()
  {
    // WWW is disposed by the using block after the yield resumes.
    string path = GlobalMonoSingleton<AppManager>._Get.GetAssetRootUrl() + "GameNotice.txt";
    using (WWW www = new WWW(path))
    {
      yield return www;
      // The page is closed only when the download succeeds with empty text.
      if (www.isDone && string.IsNullOrEmpty(www.error))
      {
        string content = www.text;
        if (!string.IsNullOrEmpty(content))
          this.ActivateContent(content);
        else
          InterfaceManager.CloseInterface((Interface) this);
      }
    }
  }

  private void FillOneNotice(string notice)
  {
    // Empty messages add no grid item.
    if (string.IsNullOrEmpty(notice))
      return;
    NoticeGridItem component = ((Component) this.itemGrid.AddGridItem(true, true)).GetComponent<NoticeGridItem>();
    // Clears the item's earlier contents before it is filled again.
    component.Clear();
    component.SetPool(this.labelPool, this.spritePool);
    component.SetFont(this.labelFont);
    component.SetLinkSource(this.linkSource);
    component.FillNotice(notice);
    // Recomputes the grid bounds after each add, because each item's height depends on its text.
    this.itemGrid.RecalcBounds();
  }
}
