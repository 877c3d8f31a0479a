// The score of one race (LevelManager.scoreManager). Stunts build a combo: each stunt within multiplierDuration of the
// previous one raises the multiplier, and the combo's coins and trial score wait (Delayed*) until the combo ends,
// then they are banked into Gold and TrialScore.
using System;

[Serializable]
public class ScoreManager
{
    public float multiplierDuration = 2f;

    // Daily score challenge points per second in the air (data sheet score_per_airtime_second).
    public int TrialScorePerAirSecond { get; private set; }

    public long Gold { get; private set; }
    public long TrialScore { get; private set; }
    public long DelayedCoinScore { get; private set; }
    public long DelayedTrialScore { get; private set; }
    public int Multiplier { get; private set; }
    public int FrontFlips { get; private set; }
    public int BackFlips { get; private set; }

    private float comboTimeLeft;

    public void Reset(int trialScorePerAirSecond)
    {
        TrialScorePerAirSecond = trialScorePerAirSecond;
        Gold = TrialScore = DelayedCoinScore = DelayedTrialScore = 0;
        Multiplier = FrontFlips = BackFlips = 0;
        comboTimeLeft = 0f;
    }

    public void AddStunt(bool frontFlip, int coins, int trialScore)
    {
        if (frontFlip) { FrontFlips++; } else { BackFlips++; }
        Multiplier++;
        DelayedCoinScore += coins * Multiplier;
        DelayedTrialScore += trialScore * Multiplier;
        comboTimeLeft = multiplierDuration;
    }

    // Counts the combo down; true on the step that banks it.
    public bool Tick(float deltaTime)
    {
        if (Multiplier == 0)
        {
            return false;
        }
        comboTimeLeft -= deltaTime;
        if (comboTimeLeft > 0f)
        {
            return false;
        }
        Bank();
        return true;
    }

    public void Bank()
    {
        Gold += DelayedCoinScore;
        TrialScore += DelayedTrialScore;
        DelayedCoinScore = DelayedTrialScore = 0;
        Multiplier = 0;
    }
}
