/*
 * Shows and hides the box shop panel by fading a CanvasGroup. Each opening re-shows every box's
 * level lock with its required level and refreshes the prices of registered store items. BuyBox
 * spends saved apples on a box chosen by list index, and a red message fades out when the player
 * is short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxShopMain : MonoBehaviour
{
    public CanvasGroup CG;
    bool Show;

    [Serializable]
    public class BoxClass
    {
        public int id;
        public Text CounterText;
        public GameObject LevelBlock;
        public Text NeedLvlText;
        public int Level;
        public int cost = 250;
    }
    /// <summary>
    /// Indexed by the id that BuyBox receives.
    /// </summary>
    public List<BoxClass> Boxes = new List<BoxClass>();
    public Text MessageText;

    void Start()
    {
        
    }

    void Update()
    {
        // Interactivity switches at once, while alpha fades at 5 per second, about 0.2 s for a
        // full fade.
        if (Show)
        {
            if (CG.alpha != 1f)
            {
                CG.alpha = Mathf.MoveTowards(CG.alpha, 1f, Time.deltaTime * 5f);
            }
            if (!CG.interactable)
            {
                CG.interactable = true;
            }
            if (!CG.blocksRaycasts)
            {
                CG.blocksRaycasts = true;
            }
        }
        else
        {
            if (CG.alpha != 0f)
            {
                CG.alpha = Mathf.MoveTowards(CG.alpha, 0f, Time.deltaTime * 5f);
            }
            if (CG.interactable)
            {
                CG.interactable = false;
            }
            if (CG.blocksRaycasts)
            {
                CG.blocksRaycasts = false;
            }
        }
        // Eases the message toward transparent each frame after Message sets it red.
        if (MessageText.color != Color.clear)
        {
            MessageText.color = Color.Lerp(MessageText.color, Color.clear, Time.deltaTime * 2.5f);
        }
    }

    public void ShowHideShop()
    {
        Show = !Show;
        if (Show)
        {
            AppMetrica.Instance.ReportEvent("InGame", new Dictionary<string, object> { { "StartScreen", "ShowBoxShop" } });
            for (int b = 0; b < Boxes.Count; b++)
            {
                Boxes[b].LevelBlock.SetActive(true);
                Boxes[b].NeedLvlText.text = "LVL " + Boxes[b].Level;
            }
            // Items register themselves in Start; null entries are destroyed items and are
            // skipped.
            for (int b = 0; b < ContentItem.ItemList.Count; b++)
            {
                if (ContentItem.ItemList[b] == null)
                {
                    continue;
                }
                ContentItem.ItemList[b].Initialized();
            }
        }else
        {
            AppMetrica.Instance.ReportEvent("InGame", new Dictionary<string, object> { { "StartScreen", "HideBoxShop" } });
        }
    }

    public void PurchaseContent(string id)
    {
        ContentShop.PurchasesMain.Instance.BuyProductID(id);
    }

    public void BuyBox(int id)
    {
        // Ids at or past the end of the list are ignored.
        if(Boxes.Count <= id)
        {
            return;
        }
        BoxClass B = Boxes[id];
        // Having no saved apples is treated the same as having too few.
        if (!PlayerPrefs.HasKey("Apples"))
        {
            Message("Not enough Apples.");
            return;
        }
        int Apples = PlayerPrefs.GetInt("Apples");
        if(Apples < B.cost)
        {
            Message("Not enough Apples.");
            return;
        }
        // For example, 300 apples at a cost of 250 leave 50.
        Apples -= B.cost;
        PlayerPrefs.SetInt("Apples", Apples);
        AppMetrica.Instance.ReportEvent("InGame", new Dictionary<string, object> { { "BoxShop", "BuyBox_"+id } });
    }

    public void Message(string Text)
    {
        MessageText.text = Text.ToUpper();
        MessageText.color = Color.red;
    }
}
