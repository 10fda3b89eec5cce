//! Possible states of game center challenges.
public enum GameCenterChallengeState
{
    /// <summary>
    /// Zero is the enum default, so unset values read Invalid; the rest follow as 1 to 3.
    /// </summary>
    Invalid = 0,
    Pending,
    Completed,
    Declined
};
