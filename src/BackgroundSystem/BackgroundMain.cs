/*
 * Creates the background prefab for the selected customization theme as a child of this object.
 * Start calls LoadBackground, which rebuilds the background only when the selected theme id
 * differs from the last one created or this object has no children.
 */
using UnityEngine;

namespace BackgroundSystem
{
    public class BackgroundMain
            : MonoBehaviour
    {
        public static BackgroundMain Instance { get; set; }

        /// <summary>
        /// Static, so the value carries across scene loads; the childCount check still rebuilds in
        /// a new scene, for example theme 2 again with an empty parent.
        /// </summary>
        public static int CurrentBackground = -1;

        private void Awake()
        {
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            LoadBackground();
        }

        public void LoadBackground()
        {
            // Falls back to theme 0 when no theme is marked selected.
            int selectedId = 0;

            for (int i = 0; i < Customization.CustomizationMain.Data.Themes.Count; i++)
            {
                if (Customization.CustomizationMain.Data.Themes[i].selected)
                {
                    selectedId = Customization.CustomizationMain.Data.Themes[i].id;
                    break;
                }
            }

            if (CurrentBackground != selectedId || transform.childCount == 0)
            {
                InstanceBackground(selectedId);
            }
        }

        private void InstanceBackground(int id)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount does not change
                // during the loop.
                Destroy(transform.GetChild(i).gameObject);
            }

            // The id becomes part of the resource path, so theme 3 loads
            // Prefabs/Backgrounds/Type3.
            GameObject prefab = ResourcesLoader.Loader.Load("Prefabs/Backgrounds/Type" + id, typeof(GameObject))
                    as GameObject;

            GameObject _background = Instantiate(prefab, Vector3.zero, Quaternion.identity);

            _background.transform.SetParent(transform);

            CurrentBackground = id;
        }
    }
}
