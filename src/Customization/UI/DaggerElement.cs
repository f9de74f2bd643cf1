/*
 * Drives one purchasable dagger tile: it registers its DaggerClass entry in the shared
 * CustomizationMain.Data store, shows the tile locked or unlocked, and pulses a highlight on the
 * selected dagger. Start captures the authored highlight scale and cost colour before LoadData,
 * because everything after that animates relative to those values. Clicking an unlocked dagger
 * makes it the selected one. Clicking a locked one runs Buy, which spends PlayerPrefs currency,
 * marks the dagger opened and calls ClickElement again so it becomes selected. Every click ends
 * with CustomizationMain.SaveData, so a successful purchase saves twice: once in the nested click
 * and once in the outer one.
 */
using static Customization.Classes.DataClass;
using UnityEngine;
using UnityEngine.UI;

namespace Customization.UI
{
    public class DaggerElement : MonoBehaviour
    {
        public enum CurrencyState { Apples, Beer }
        public CanvasGroup CloseCG;
        public CanvasGroup OpenCG;
        public Transform Highlight;
        public Image CostBackground;
        /// <summary>
        /// Designed colour of the cost badge, read in Start; Update eases the badge back to it
        /// after Buy flashes it red.
        /// </summary>
        Color CostBGColor;
        /// <summary>
        /// Highlight scale as authored in the scene. LoadData uses it as the selected size, and
        /// Update uses it to set the pulse range.
        /// </summary>
        Vector3 HighlightDistance;
        /// <summary>
        /// Its id is the key into DaggersDictionary. After LoadData, state is read from the
        /// dictionary entry, which is only this object if the id was new.
        /// </summary>
        public DaggerClass Data;
        public Text CostText;
        public CurrencyState Currency;
        /// <summary>
        /// Price in whichever currency Currency names; Start copies it into CostText.
        /// </summary>
        public int Cost = 250;
        /// <summary>
        /// Scratch vector reused by the highlight pulse each frame.
        /// </summary>
        Vector3 TempVector3 = Vector3.zero;

        private void Start()
        {
            // Must run before LoadData, which overwrites Highlight.localScale and would otherwise
            // lose the authored value.
            HighlightDistance = Highlight.localScale;
            CostText.text = Cost.ToString();
            CostBGColor = CostBackground.color;
            LoadData();
        }

        /// <summary>
        /// When the id is new, Data is added to the dictionary and the list together, keeping both
        /// collections in step. The UI is then snapped to the stored flags with no fade, and Update
        /// animates from there.
        /// </summary>
        public void LoadData()
        {
            //load
            if(CustomizationMain.Data.DaggersDictionary.ContainsKey(Data.id) == false)
            {
                CustomizationMain.Data.DaggersDictionary.Add(Data.id, Data);
                CustomizationMain.Data.Daggers.Add(Data);
            }
            //UI
            if(CustomizationMain.Data.DaggersDictionary[Data.id].opened)
            {
                OpenCG.alpha = 1;
                CloseCG.alpha = 0;
            }
            else
            {
                OpenCG.alpha = 0;
                CloseCG.alpha = 1;
            }
            if(CustomizationMain.Data.DaggersDictionary[Data.id].selected)
            {
                Highlight.localScale = HighlightDistance;
            }
            else
            {
                // Unselected tiles start at full size, and Update then shrinks them toward half
                // size.
                Highlight.localScale = Vector3.one;
            }
        }

        private void Update()
        {
            //selected
            bool sel = false;
            // The flag is re-read from the store every frame, so a change made by another tile,
            // such as unselecting this one, shows up without any call.
            if(CustomizationMain.Data.DaggersDictionary.ContainsKey(Data.id))
            {
                sel = CustomizationMain.Data.DaggersDictionary[Data.id].selected;
            }
            if(sel)
            {
                TempVector3 = Highlight.localScale;
                // Each axis pulses from a floor up by half of the authored excess over 1. With
                // HighlightDistance.x = 1.2, the range is 0.1 and the rate is 0.1 per second, so x
                // swings between 1.04 and 1.14 and back every 2 seconds. Because rate and range
                // scale together, the cycle is 2 seconds for any size. Z keeps its current value.
                TempVector3.Set(Mathf.PingPong(Time.time * ((HighlightDistance.x - 1) / 2), (HighlightDistance.x - 1) / 2) + 1.04f, Mathf.PingPong(Time.time * ((HighlightDistance.y - 1) / 2), (HighlightDistance.y - 1) / 2) + 1.10f, TempVector3.z);
                Highlight.localScale = TempVector3;
            }
            else if(Highlight.localScale != Vector3.one / 2)
            {
                // Moves at 1 unit of vector distance per second, so going from (1,1,1) to half
                // size takes about 0.87 seconds.
                Highlight.localScale = Vector3.MoveTowards(Highlight.localScale, Vector3.one / 2, Time.deltaTime);
            }
            //ShowElement
            bool opn = false;
            if(CustomizationMain.Data.DaggersDictionary.ContainsKey(Data.id))
            {
                opn = CustomizationMain.Data.DaggersDictionary[Data.id].opened;
            }
            if(opn)
            {
                if(CloseCG.alpha > 0)
                {
                    // Alpha moves at 5 per second, so a full cross-fade between the locked and
                    // unlocked overlays takes 0.2 seconds.
                    CloseCG.alpha = Mathf.MoveTowards(CloseCG.alpha, 0, Time.deltaTime * 5);
                }
                if(OpenCG.alpha < 1)
                {
                    OpenCG.alpha = Mathf.MoveTowards(OpenCG.alpha, 1, Time.deltaTime * 5);
                }
            }
            else
            {
                if(CloseCG.alpha < 1)
                {
                    CloseCG.alpha = Mathf.MoveTowards(CloseCG.alpha, 1, Time.deltaTime * 5);
                }
                if(OpenCG.alpha > 0)
                {
                    OpenCG.alpha = Mathf.MoveTowards(OpenCG.alpha, 0, Time.deltaTime * 5);
                }
            }
            //CostBGColor
            if(CostBackground.color != CostBGColor)
            {
                // At 60 fps this closes about 5% of the gap each frame, so a red flash is mostly
                // gone within a second.
                CostBackground.color = Color.Lerp(CostBackground.color, CostBGColor, Time.deltaTime * 3);
            }
        }
        /// <summary>
        /// Button handler for the tile. Opened daggers become selected; missing or locked ones go
        /// through Buy, which re-enters this method after a successful purchase.
        /// </summary>
        public void ClickElement()
        {
            if(CustomizationMain.Data.DaggersDictionary.ContainsKey(Data.id))
            {
                if(CustomizationMain.Data.DaggersDictionary[Data.id].opened)
                {
                    //unselect others
                    for(int i = 0; i < CustomizationMain.Data.Daggers.Count; i++)
                    {
                        if(CustomizationMain.Data.Daggers[i].selected && CustomizationMain.Data.Daggers[i].id != Data.id)
                        {
                            CustomizationMain.Data.Daggers[i].selected = false;
                            // Only the first other selected entry is cleared. This assumes at most
                            // one dagger is selected at a time.
                            break;
                        }
                    }
                    //select this
                    CustomizationMain.Data.DaggersDictionary[Data.id].selected = true;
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
            // Runs on every path, including a failed purchase.
            CustomizationMain.SaveData();
        }
        /// <summary>
        /// Checks the PlayerPrefs balance for the tile's currency, and a missing key counts as too
        /// little. On success it unlocks the entry, deducts Cost, refreshes every counter display
        /// that exists, and re-enters ClickElement to select the dagger. An apple shortfall also
        /// opens the apples shop; a beer shortfall only flashes the badge red.
        /// </summary>
        void Buy()
        {
            if(Currency == CurrencyState.Apples)
            {
                if(PlayerPrefs.HasKey("Apples"))
                {
                    int apls = PlayerPrefs.GetInt("Apples");
                    // Example: with 300 apples and Cost 250, 50 is stored. With 249 apples the
                    // purchase fails and the shop opens.
                    if(apls >= Cost)
                    {
                        //unock buy
                        if(CustomizationMain.Data.DaggersDictionary.ContainsKey(Data.id) == false)
                        {
                            CustomizationMain.Data.DaggersDictionary.Add(Data.id, Data);
                            CustomizationMain.Data.Daggers.Add(Data);
                        }
                        CustomizationMain.Data.DaggersDictionary[Data.id].opened = true;
                        apls -= Cost;
                        PlayerPrefs.SetInt("Apples", apls);
                        CustomizationMain.UI.UpdateCounters();
                        StartSceneUIMain.Instance.UpdateCounters();
                        // The prize-spin screen is tested for existence first, so its counters
                        // update only while it exists.
                        if(PrizeSpin.PrizeSpinMain.Instance)
                        {
                            PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                        }
                        //on
                        Audio.AudioMain.Instance.PlaySound("Blade4");
                        // On re-entry the dagger is now opened, so ClickElement clears the
                        // previous selection, selects this dagger and saves.
                        ClickElement();

                        //метрика
                        var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                            MetricaParams.Add("BuyDagger", "id_" + Data.id);
                            // Reports the purchase as an analytics event keyed BuyDagger, with the
                            // value id_ followed by the id.
                            AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
                    }
                    else
                    {
                        // Flash only; Update fades the badge back to CostBGColor.
                        CostBackground.color = Color.red;
                        OpenApplesShop();
                    }
                }
                else
                {
                    CostBackground.color = Color.red;
                    OpenApplesShop();
                }
            }
            if(Currency == CurrencyState.Beer)
            {
                if(PlayerPrefs.HasKey("Beer"))
                {
                    int beer = PlayerPrefs.GetInt("Beer");
                    if(beer >= Cost)
                    {
                        //unock buy
                        if(CustomizationMain.Data.DaggersDictionary.ContainsKey(Data.id) == false)
                        {
                            CustomizationMain.Data.DaggersDictionary.Add(Data.id, Data);
                            CustomizationMain.Data.Daggers.Add(Data);
                        }
                        CustomizationMain.Data.DaggersDictionary[Data.id].opened = true;
                        // This pre-select is not cleared from any other dagger. The ClickElement
                        // call below unselects the previous choice, skipping this one.
                        CustomizationMain.Data.DaggersDictionary[Data.id].selected = true; //auto on
                        beer -= Cost;
                        PlayerPrefs.SetInt("Beer", beer);
                        CustomizationMain.UI.UpdateCounters();
                        StartSceneUIMain.Instance.UpdateCounters();
                        if(PrizeSpin.PrizeSpinMain.Instance)
                        {
                            PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                        }
                        //on
                        Audio.AudioMain.Instance.PlaySound("Blade4");
                        ClickElement();

                        //метрика
                        var MetricaParams = new System.Collections.Generic.Dictionary<string, object>();
                            MetricaParams.Add("BuyDagger", "id_" + Data.id);
                            AppMetrica.Instance.ReportEvent("Customization", MetricaParams);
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
        }

        void OpenApplesShop()
        {
            // When no shop exists, the prefab is loaded from UI/ApplesShop and instantiated; later
            // calls show the existing one.
            if (MiniWindows.ApplesShop.Instance == false)
            {
                GameObject ShopGO = ResourcesLoader.Loader.Load("UI/ApplesShop", typeof(GameObject)) as GameObject;
                GameObject ShopInstance = Instantiate(ShopGO);
                // Parented beside the customization UI root and moved to the last sibling so it
                // draws on top. Scale is reset to one after reparenting.
                ShopInstance.transform.SetParent(CustomizationMain.UI.transform.parent);
                ShopInstance.transform.localScale = Vector3.one;
                ShopInstance.transform.SetAsLastSibling();
            }
            else
            {
                MiniWindows.ApplesShop.Instance.Show();
            }
        }
    }
}
