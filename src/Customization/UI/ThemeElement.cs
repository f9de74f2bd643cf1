/*
 * Gives the same tile behaviour as the dagger element, but one component serves two catalogues:
 * Type chooses whether the entry lives in Themes/ThemesDictionary (backgrounds) or in
 * Targets/TargetsDictionary. Every method branches on Type first and then repeats the same steps
 * against the chosen pair of collections, so a change to one branch needs the matching change in
 * the other. Only a lock overlay is faded; there is no unlocked overlay. Buy reports a purchase
 * event per catalogue, deducts currency and re-enters ClickElement, so the new item becomes the
 * selected one before the save.
 */
using static Customization.Classes.DataClass;
using UnityEngine;
using UnityEngine.UI;

namespace Customization.UI
{
    public class ThemeElement : MonoBehaviour
    {
        public enum CurrencyState { Apples, Beer }
        /// <summary>
        /// Background reads and writes the Themes collections, and Target reads and writes the
        /// Targets collections. The same id in the two catalogues refers to separate entries.
        /// </summary>
        public enum TypeState { Background, Target }
        public CanvasGroup CloseCG;
        public Transform Highlight;
        public Image CostBackground;
        Color CostBGColor;
        /// <summary>
        /// Authored highlight scale captured in Start; it is the selected size in LoadData and sets
        /// the pulse range in Update.
        /// </summary>
        Vector3 HighlightDistance;
        /// <summary>
        /// One ThemeClass type serves both catalogues; Data.id keys whichever dictionary Type
        /// selects.
        /// </summary>
        public ThemeClass Data;
        public TypeState Type;
        public Text CostText;
        public CurrencyState Currency;
        public int Cost = 250;
        /// <summary>
        /// Scratch vector reused by the highlight pulse each frame.
        /// </summary>
        Vector3 TempVector3 = Vector3.zero;

        private void Start()
        {
            // Must precede LoadData, which overwrites Highlight.localScale.
            HighlightDistance = Highlight.localScale;
            CostText.text = Cost.ToString();
            CostBGColor = CostBackground.color;
            LoadData();
        }

        /// <summary>
        /// Registers Data in the catalogue chosen by Type when its id is new, adding it to the
        /// dictionary and the list together. It then snaps the lock overlay and highlight to the
        /// stored flags without animation.
        /// </summary>
        public void LoadData()
        {
            //load
            if(Type == TypeState.Background)
            {
                if(CustomizationMain.Data.ThemesDictionary.ContainsKey(Data.id) == false)
                {
                    CustomizationMain.Data.ThemesDictionary.Add(Data.id, Data);
                    CustomizationMain.Data.Themes.Add(Data);
                }
                //UI
                if(CustomizationMain.Data.ThemesDictionary[Data.id].opened)
                {
                    // Opened items drop the lock overlay at once, leaving whatever is drawn
                    // beneath it visible.
                    CloseCG.alpha = 0;
                }
                else
                {
                    CloseCG.alpha = 1;
                }
                if(CustomizationMain.Data.ThemesDictionary[Data.id].selected)
                {
                    Highlight.localScale = HighlightDistance;
                }
                else
                {
                    // Unselected items start at full scale, and Update then shrinks them toward
                    // half.
                    Highlight.localScale = Vector3.one;
                }
            }
            else if(Type == TypeState.Target)
            {
                if(CustomizationMain.Data.TargetsDictionary.ContainsKey(Data.id) == false)
                {
                    CustomizationMain.Data.TargetsDictionary.Add(Data.id, Data);
                    CustomizationMain.Data.Targets.Add(Data);
                }
                //UI
                if(CustomizationMain.Data.TargetsDictionary[Data.id].opened)
                {
                    CloseCG.alpha = 0;
                }
                else
                {
                    CloseCG.alpha = 1;
                }
                if(CustomizationMain.Data.TargetsDictionary[Data.id].selected)
                {
                    Highlight.localScale = HighlightDistance;
                }
                else
                {
                    // Same start state as the background branch: full scale until Update shrinks
                    // it.
                    Highlight.localScale = Vector3.one;
                }
            }
        }

        private void Update()
        {
            //selected
            bool sel = false;
            // Both flags are re-read from the chosen catalogue every frame, so selection changes
            // made by other tiles appear without a call. If the id is missing, both flags stay
            // false.
            if(Type == TypeState.Background)
            {
                if(CustomizationMain.Data.ThemesDictionary.ContainsKey(Data.id))
                {
                    sel = CustomizationMain.Data.ThemesDictionary[Data.id].selected;
                }
            }
            else if(Type == TypeState.Target)
            {
                if(CustomizationMain.Data.TargetsDictionary.ContainsKey(Data.id))
                {
                    sel = CustomizationMain.Data.TargetsDictionary[Data.id].selected;
                }
            }
            if(sel)
            {
                TempVector3 = Highlight.localScale;
                // With HighlightDistance.y = 1.3, the range is 0.15 at a rate of 0.15 per second,
                // so y runs from 1.10 to 1.25 and back every 2 seconds. X uses 1.04 as its floor.
                TempVector3.Set(Mathf.PingPong(Time.time * ((HighlightDistance.x - 1) / 2), (HighlightDistance.x - 1) / 2) + 1.04f, Mathf.PingPong(Time.time * ((HighlightDistance.y - 1) / 2), (HighlightDistance.y - 1) / 2) + 1.10f, TempVector3.z);
                Highlight.localScale = TempVector3;
            }
            else if(Highlight.localScale != Vector3.one / 2)
            {
                // At 1 unit of vector distance per second, shrinking from (1,1,1) to half scale
                // takes about 0.87 seconds.
                Highlight.localScale = Vector3.MoveTowards(Highlight.localScale, Vector3.one / 2, Time.deltaTime);
            }
            //ShowElement
            bool opn = false;
            if(Type == TypeState.Background)
            {
                if(CustomizationMain.Data.ThemesDictionary.ContainsKey(Data.id))
                {
                    opn = CustomizationMain.Data.ThemesDictionary[Data.id].opened;
                }
            }
            else if(Type == TypeState.Target)
            {
                if(CustomizationMain.Data.TargetsDictionary.ContainsKey(Data.id))
                {
                    opn = CustomizationMain.Data.TargetsDictionary[Data.id].opened;
                }
            }
            if(opn)
            {
                if(CloseCG.alpha > 0)
                {
                    // At 5 per second, the lock overlay fades out in 0.2 seconds.
                    CloseCG.alpha = Mathf.MoveTowards(CloseCG.alpha, 0, Time.deltaTime * 5);
                }
            }
            else
            {
                if(CloseCG.alpha < 1)
                {
                    // A locked item fades the overlay back in at the same rate, for example after
                    // its entry is reloaded unopened.
                    CloseCG.alpha = Mathf.MoveTowards(CloseCG.alpha, 1, Time.deltaTime * 5);
                }
            }
            //CostBGColor
            if(CostBackground.color != CostBGColor)
            {
                // About 5% of the remaining gap per frame at 60 fps, so the red flash fades over
                // roughly a second.
                CostBackground.color = Color.Lerp(CostBackground.color, CostBGColor, Time.deltaTime * 3);
            }
        }
        /// <summary>
        /// Follows the dagger tile's flow for each catalogue: an opened item clears the first other
        /// selected item and becomes selected, and a missing or locked item goes to Buy. SaveData
        /// runs after either branch.
        /// </summary>
        public void ClickElement()
        {
            if(Type == TypeState.Background)
            {
                if(CustomizationMain.Data.ThemesDictionary.ContainsKey(Data.id))
                {
                    if(CustomizationMain.Data.ThemesDictionary[Data.id].opened)
                    {
                        //unselect others
                        for(int i = 0; i < CustomizationMain.Data.Themes.Count; i++)
                        {
                            // Stops after the first other selected entry, which assumes only one
                            // item per set is selected.
                            if(CustomizationMain.Data.Themes[i].selected && CustomizationMain.Data.Themes[i].id != Data.id)
                            {
                                CustomizationMain.Data.Themes[i].selected = false;
                                break;
                            }
                        }
                        //select this
                        CustomizationMain.Data.ThemesDictionary[Data.id].selected = true;
                    }
                    else
                    {
                        Buy();
                    }
                }
                else
                {
                    Buy();
                }
            }
            else if(Type == TypeState.Target)
            {
                if(CustomizationMain.Data.TargetsDictionary.ContainsKey(Data.id))
                {
                    if(CustomizationMain.Data.TargetsDictionary[Data.id].opened)
                    {
                        //unselect others
                        for(int i = 0; i < CustomizationMain.Data.Targets.Count; i++)
                        {
                            // The id check keeps this item's own flag from being cleared just
                            // before it is set again.
                            if(CustomizationMain.Data.Targets[i].selected && CustomizationMain.Data.Targets[i].id != Data.id)
                            {
                                CustomizationMain.Data.Targets[i].selected = false;
                                break;
                            }
                        }
                        //select this
                        CustomizationMain.Data.TargetsDictionary[Data.id].selected = true;
                    }
                    else
                    {
                        Buy();
                    }
                }
                else
                {
                    Buy();
                }
            }
            // A successful Buy has already saved through its nested ClickElement, so a purchase
            // saves twice.
            CustomizationMain.SaveData();
        }
        /// <summary>
        /// Pays from the PlayerPrefs balance named by Currency, then unlocks in the catalogue
        /// chosen by Type; a missing currency key counts as too little. Shortfalls flash the badge
        /// red. Only a beer shortfall with an existing key also opens the MoreBeer window; an apple
        /// shortfall opens no shop here.
        /// </summary>
        void Buy()
        {
            if(Currency == CurrencyState.Apples)
            {
                if(PlayerPrefs.HasKey("Apples"))
                {
                    int apls = PlayerPrefs.GetInt("Apples");
                    // Example: with 250 apples and Cost 250 the purchase goes through and stores
                    // 0; with 249 it only flashes red.
                    if(apls >= Cost)
                    {
                        //unock buy
                        if(Type == TypeState.Background)
                        {
                            // An id missing from the store is added to both collections before it
                            // is marked opened.
                            if(CustomizationMain.Data.ThemesDictionary.ContainsKey(Data.id) == false)
                            {
                                CustomizationMain.Data.ThemesDictionary.Add(Data.id, Data);
                                CustomizationMain.Data.Themes.Add(Data);
                            }
                            CustomizationMain.Data.ThemesDictionary[Data.id].opened = true;
                            //метрика
                            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                                MetricaParams.Add("BuyBackground", "id_" + Data.id);
                                // The analytics event is sent inside the catalogue branch, before
                                // the balance is written back, keyed BuyBackground or BuyTarget
                                // with the value id_ followed by the id.
                                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
                        }
                        else if(Type == TypeState.Target)
                        {
                            if(CustomizationMain.Data.TargetsDictionary.ContainsKey(Data.id) == false)
                            {
                                CustomizationMain.Data.TargetsDictionary.Add(Data.id, Data);
                                CustomizationMain.Data.Targets.Add(Data);
                            }
                            CustomizationMain.Data.TargetsDictionary[Data.id].opened = true;
                            //метрика
                            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                                MetricaParams.Add("BuyTarget", "id_" + Data.id);
                                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
                        }
                        // Deduction and the counter refreshes are shared by both catalogues after
                        // the branch.
                        apls -= Cost;
                        PlayerPrefs.SetInt("Apples", apls);
                        CustomizationMain.UI.UpdateCounters();
                        StartSceneUIMain.Instance.UpdateCounters();
                        // The prize-spin screen is checked for existence before its counters are
                        // refreshed.
                        if(PrizeSpin.PrizeSpinMain.Instance)
                        {
                            PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                        }
                        //on
                        ClickElement();
                    }
                    else
                    {
                        CostBackground.color = Color.red;
                    }
                }
                else
                {
                    CostBackground.color = Color.red;
                }
            }
            if(Currency == CurrencyState.Beer)
            {
                if(PlayerPrefs.HasKey("Beer"))
                {
                    int beer = PlayerPrefs.GetInt("Beer");
                    // Example: with 400 beer and Cost 250, 150 is stored. Re-entering ClickElement
                    // then finds the item opened and already selected, clears the previous choice
                    // and saves.
                    if(beer >= Cost)
                    {
                        //unock buy
                        if(Type == TypeState.Background)
                        {
                            if(CustomizationMain.Data.ThemesDictionary.ContainsKey(Data.id) == false)
                            {
                                CustomizationMain.Data.ThemesDictionary.Add(Data.id, Data);
                                CustomizationMain.Data.Themes.Add(Data);
                            }
                            CustomizationMain.Data.ThemesDictionary[Data.id].opened = true;
                            // Beer purchases pre-select the item. ClickElement then clears the
                            // previous choice, skipping this item.
                            CustomizationMain.Data.ThemesDictionary[Data.id].selected = true; //auto on
                            //метрика
                            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                                MetricaParams.Add("BuyBackground", "id_" + Data.id);
                                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
                        }
                        else if(Type == TypeState.Target)
                        {
                            if(CustomizationMain.Data.TargetsDictionary.ContainsKey(Data.id) == false)
                            {
                                CustomizationMain.Data.TargetsDictionary.Add(Data.id, Data);
                                CustomizationMain.Data.Targets.Add(Data);
                            }
                            CustomizationMain.Data.TargetsDictionary[Data.id].opened = true;
                            // Target purchases with beer are pre-selected in the same way as
                            // backgrounds.
                            CustomizationMain.Data.TargetsDictionary[Data.id].selected = true; //auto on
                            //метрика
                            var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                                MetricaParams.Add("BuyTarget", "id_" + Data.id);
                                AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
                        }
                        // Beer is deducted only after the catalogue entry is opened and selected.
                        beer -= Cost;
                        PlayerPrefs.SetInt("Beer", beer);
                        CustomizationMain.UI.UpdateCounters();
                        StartSceneUIMain.Instance.UpdateCounters();
                        if(PrizeSpin.PrizeSpinMain.Instance)
                        {
                            PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                        }
                        //on
                        ClickElement();
                    }
                    else
                    {
                        CostBackground.color = Color.red;
                        // The window is parented under the start-scene UI root.
                        MiniWindows.MoreBeer.OpenWindow(StartSceneUIMain.Instance.transform);
                    }
                }
                else
                {
                    // With no beer key at all, the badge only flashes, and the MoreBeer window is
                    // not opened.
                    CostBackground.color = Color.red;
                }
            }
        }
    }
}
