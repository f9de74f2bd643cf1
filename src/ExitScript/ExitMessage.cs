/*
 * Keeps a single exit prompt alive across scene loads, and any later copy destroys itself in
 * Awake. The first Escape fades the prompt in; a second Escape while it is still visible quits the
 * application.
 */
using UnityEngine;

namespace ExitScript
{
    public class ExitMessage : MonoBehaviour
    {
        public static ExitMessage Instance {get; set;}
        public CanvasGroup CG;
        float WaitTimer = 5;

        void Awake()
        {
            if(Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            Instance = this;
        }

        void Start()
        {
            DontDestroyOnLoad(this.gameObject);
            // Overrides the initial 5 so the prompt starts hidden instead of fading in at launch.
            WaitTimer = 0;
            CG.alpha = 0;
        }

        void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                if(CG.alpha > 0)
                {
                    Application.Quit();
                }
                else
                {
                    // Gives 2.5 seconds of fade-in (full in 0.1 s at 10 per second), followed by a
                    // 0.2-second fade-out. Escape quits for as long as alpha stays above zero.
                    WaitTimer = 5;
                }
            }
            // WaitTimer keeps counting down every frame, so the prompt stays hidden until Escape
            // resets it.
            if(WaitTimer > 2.5f)
            {
                CG.alpha = Mathf.MoveTowards(CG.alpha, 1, Time.deltaTime * 10);
            }
            if(WaitTimer <= 2.5f && CG.alpha > 0)
            {
                CG.alpha = Mathf.MoveTowards(CG.alpha, 0, Time.deltaTime * 5);
            }
            WaitTimer -= Time.deltaTime;
        }
    }
}
