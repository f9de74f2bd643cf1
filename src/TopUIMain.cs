/*
 * Runs the in-game top bar. Start fills the best score, apple and beer labels from PlayerPrefs.
 * The Update methods change the score and the stored counts, and each change is written back to
 * PlayerPrefs at once. Every change sets that label's state to State1, and Update then pulses the
 * label up to 1.3 scale and back to 1 before it returns to Wait. Health changes toggle the heart
 * objects and open the game over screen at zero or below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Achievements;
using Customization;
using ResourcesLoader;
using BonusGame;

public class TopUIMain : MonoBehaviour {
	public Text CurrentScoreText;
	public Text BestScoreText;
    public Text ApplesCount;
    public Transform ApplesTrans;
    public Text BeerCount;
    public Transform BeerTrans;

    public Image PauseDagger;

    /// <summary>
    /// Lives at the start of a run; UpdateHealth shows one HealthSprites entry per remaining point.
    /// </summary>
    [HideInInspector] public int CurrentHealth = 3;

	public List<GameObject> HealthSprites;

	public int CurrentScore = 0;
	int PreviewScore = 0;

    /// <summary>
    /// Static, so every instance shares it; it grows with each UpdateScore call alongside the
    /// FullScore key in PlayerPrefs.
    /// </summary>
    public static int FullScore = 0;

	public static TopUIMain Instance { get; set; }
    /// <summary>
    /// Sets the static Instance so other code can reach this HUD; if several exist, the one whose
    /// Awake ran last wins.
    /// </summary>
    private void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		CurrentScoreText.text = "0";
        if (PlayerPrefs.HasKey("BestScore"))
		{
			int best_score = PlayerPrefs.GetInt("BestScore");
			BestScoreText.text = best_score.ToString();
		}
		else
		{
			BestScoreText.text = "0";
		}

        if (PlayerPrefs.HasKey("Apples"))
        {
            int apples = PlayerPrefs.GetInt("Apples");
            ApplesCount.text = apples.ToString();
        }
        else
        {
            ApplesCount.text = "0";
        }

        if (PlayerPrefs.HasKey("Beer"))
        {
            int beers = PlayerPrefs.GetInt("Beer");
            BeerCount.text = beers.ToString();
        }
        else
        {
            BeerCount.text = "0";
        }
    }

	/// <summary>
	/// Pulse phases: State1 grows the label, State2 shrinks it back, Wait leaves it alone.
	/// </summary>
	public enum States
	{
		Wait,
		State1,
		State2
	}

	States ScoreLabelState;
	States BestLabelState;
    States ApplesLabelState;
    States BeerLabelState;

    /// <summary>
    /// Id of the dagger sprite that PauseGame loaded into PauseDagger, or -1 while none has been
    /// loaded.
    /// </summary>
    int DaggerSprite = -1;
	// Update is called once per frame
	void Update () {
		if(ScoreLabelState != States.Wait)
		{
			if(ScoreLabelState == States.State1)
			{
				// MoveTowards returns the target exactly once it is within one step, so the
				// equality test below is reached. At 4 units per second, the growth from scale 1
				// to 1.3 covers about 0.52 in vector length and takes roughly 0.13 seconds.
				CurrentScoreText.transform.localScale = Vector3.MoveTowards(CurrentScoreText.transform.localScale, Vector3.one * 1.3f, Time.deltaTime * 4);
				if(CurrentScoreText.transform.localScale == Vector3.one * 1.3f)
				{
					ScoreLabelState = States.State2;
				}
			}
			// Not an else: on the frame the peak is reached, shrinking starts at once.
			if (ScoreLabelState == States.State2)
			{
				CurrentScoreText.transform.localScale = Vector3.MoveTowards(CurrentScoreText.transform.localScale, Vector3.one, Time.deltaTime * 4);
				if (CurrentScoreText.transform.localScale == Vector3.one)
				{
					ScoreLabelState = States.Wait;
				}
			}
		}

		if (BestLabelState != States.Wait)
		{
			if (BestLabelState == States.State1)
			{
				BestScoreText.transform.localScale = Vector3.MoveTowards(BestScoreText.transform.localScale, Vector3.one * 1.3f, Time.deltaTime * 4);
				if (BestScoreText.transform.localScale == Vector3.one * 1.3f)
				{
					BestLabelState = States.State2;
				}
			}
			if (BestLabelState == States.State2)
			{
				BestScoreText.transform.localScale = Vector3.MoveTowards(BestScoreText.transform.localScale, Vector3.one, Time.deltaTime * 4);
				if (BestScoreText.transform.localScale == Vector3.one)
				{
					BestLabelState = States.Wait;
				}
			}
		}

        if (ApplesLabelState != States.Wait)
        {
            if (ApplesLabelState == States.State1)
            {
                ApplesTrans.localScale = Vector3.MoveTowards(ApplesTrans.localScale, Vector3.one * 1.3f, Time.deltaTime * 4);
                if (ApplesTrans.localScale == Vector3.one * 1.3f)
                {
                    ApplesLabelState = States.State2;
                }
            }
            if (ApplesLabelState == States.State2)
            {
                ApplesTrans.localScale = Vector3.MoveTowards(ApplesTrans.localScale, Vector3.one, Time.deltaTime * 4);
                if (ApplesTrans.localScale == Vector3.one)
                {
                    ApplesLabelState = States.Wait;
                }
            }
        }

        if (BeerLabelState != States.Wait)
        {
            if (BeerLabelState == States.State1)
            {
                BeerTrans.localScale = Vector3.MoveTowards(BeerTrans.localScale, Vector3.one * 1.3f, Time.deltaTime * 4);
                if (BeerTrans.localScale == Vector3.one * 1.3f)
                {
                    BeerLabelState = States.State2;
                }
            }
            if (BeerLabelState == States.State2)
            {
                BeerTrans.localScale = Vector3.MoveTowards(BeerTrans.localScale, Vector3.one, Time.deltaTime * 4);
                if (BeerTrans.localScale == Vector3.one)
                {
                    BeerLabelState = States.Wait;
                }
            }
        }
    }

    public void UpdateScore(int add)
	{
		CurrentScore += add;
		CurrentScoreText.text = CurrentScore.ToString();
		// Example: stored best 10, current score 8, add 5. The score becomes 13, beats 10, is
		// stored as the new best, pulses the best label and is posted to achievements. The score
		// label pulses on every call.
		if (PlayerPrefs.HasKey("BestScore"))
		{
			int best_score = PlayerPrefs.GetInt("BestScore");
			if (CurrentScore > best_score)
			{
				PlayerPrefs.SetInt("BestScore", CurrentScore);
				best_score = CurrentScore;
				BestLabelState = States.State1;

                AchievementsMain.PostingScore(best_score);
			}
			BestScoreText.text = best_score.ToString();
			ScoreLabelState = States.State1;
		}
		else
		{
			// With no stored best yet, the current score becomes the best without any comparison.
			PlayerPrefs.SetInt("BestScore", CurrentScore);
			BestScoreText.text = CurrentScore.ToString();
			ScoreLabelState = States.State1;

			AchievementsMain.PostingScore(CurrentScore);
		}

		//FullScore
		if (PlayerPrefs.HasKey("FullScore"))
		{
			int full_score = PlayerPrefs.GetInt("FullScore");
			PlayerPrefs.SetInt("FullScore", full_score + add);
		}
		else
		{
			PlayerPrefs.SetInt("FullScore", add);
		}
		// Kept apart from the stored total; the static field is not loaded from PlayerPrefs here.
		FullScore += add;
	}

	public void UpdateHealth(int dif = -1)
	{
		CurrentHealth += dif;
		// Sprite i is shown while health exceeds i; with health 2 and three sprites, indices 0 and
		// 1 show and index 2 hides.
		for (int i = 0; i < HealthSprites.Count; i++)
		{
			if (CurrentHealth > i)
			{
				HealthSprites[i].SetActive(true);
			}
			else
			{
				HealthSprites[i].SetActive(false);
			}
		}


		if (CurrentHealth <= 0)
		{
			GameOverUI.Instance.Open();
		}
	}

    public void UpdateApples(int add = 1)
    {
        int value = 0;
        // The bonus level multiplies the gain: with ApplesBonus 2, one apple adds 3.
        add *= BonusGameMain.Data.ApplesBonus + 1;

        if (PlayerPrefs.HasKey("Apples"))
        {
            value = PlayerPrefs.GetInt("Apples");
            value += add;
        }
        else
        {
            value += add;
        }

        ApplesCount.text = value.ToString();
        PlayerPrefs.SetInt("Apples", value);
        ApplesLabelState = States.State1;
    }

    public void UpdateBeer(int add = 1)
    {
        int value = 0;

        if (PlayerPrefs.HasKey("Beer"))
        {
            value = PlayerPrefs.GetInt("Beer");
            value += add;
        }
        else
        {
            value += add;
        }

        BeerCount.text = value.ToString();
        PlayerPrefs.SetInt("Beer", value);
        BeerLabelState = States.State1;
    }

    public void PauseGame()
    {
        // Loads the selected dagger's sprite only while no id is recorded. If the current sprite
        // already has the matching name, DaggerSprite stays -1 and the search repeats on the next
        // pause.
        if(DaggerSprite == -1)
        {
            for (int i = 0; i < CustomizationMain.Data.Daggers.Count; i++)
            {
                if (CustomizationMain.Data.Daggers[i].selected)
                {
                    if (PauseDagger.sprite.name != "Type" + CustomizationMain.Data.Daggers[i].id)
                    {
                        PauseDagger.sprite = ResourcesLoader.Loader.Load("Textures/Pongs/Type" + CustomizationMain.Data.Daggers[i].id, typeof(Sprite)) as Sprite;
                        DaggerSprite = CustomizationMain.Data.Daggers[i].id;
                    }
                    break;
                }
            }
        }

        // Stops time-scaled movement, including the label pulses, since they step by
        // Time.deltaTime; ResumeGame restores normal speed.
        Time.timeScale = 0f;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
    }
}
