/*
 * Registers the two game scenes, the window and demo scenes, and three background prefabs at
 * Prefabs/Backgrounds/Type0 to Type2.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The build settings: scenes by index and name, and the prefabs under Resources paths.</summary>
    public static class Scenes
    {
        public static void Register(Session session)
        {
            // The start scene closes over the session so that its builder can read
            // ClearPrefsOnStart.
            Runtime.RegisterScene(0, "StartScene", () => StartScene.Build(session));
            Runtime.RegisterScene(1, "GameScene", GameScene.Build);
            Windows.Register();
            DemoScenes.Register();
            for (int i = 0; i < 3; i++)
            {
                // The index is copied on each pass so each prefab builder keeps its own value
                // instead of the shared loop variable.
                int id = i;
                Runtime.RegisterPrefab("Prefabs/Backgrounds/Type" + id, () =>
                {
                    GameObject background = new GameObject("Background" + id);
                    background.Add<SpriteRenderer>().sprite = Ui.Sprite("Background" + id);
                    return background;
                });
            }
        }
    }
}
