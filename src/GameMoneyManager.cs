/*
 * Tracks coins, bet and ace balances in public fields and charges aces per action type. It also
 * checks whether a bet can be doubled and shortens large counts to k/M/B text.
 */
using System;
using UnityEngine;

public class GameMoneyManager
{
    public int CurrentMoney = -1;
    public int Terasen = -1;
    public int Bet = -1;
    public int MoveAceCost = 1;
    public int ActionAceCost = 1;
    public int ReactionAceCost = 1;

	public int CurrentAce = -1;

    


    /// <summary>
    /// Subtracts without checking; call the matching CanAdbent method first, or CurrentAce can go
    /// negative.
    /// </summary>
    public void AdbentMoveAce()
    {
        CurrentAce -= MoveAceCost;
    }

    public void AdbentActionAce()
    {
        CurrentAce -= ActionAceCost;
    }

    public void AdbentReactionAce()
    {
        CurrentAce -= ReactionAceCost;
    }

    public bool CanAdbentMoveAce()
    {
		return CurrentAce >= MoveAceCost;
    }

    public bool CanAdbentActionAce()
    {
		return CurrentAce >= ActionAceCost;
    }

    public bool CanAdbentReactionAce()
    {
		return CurrentAce >= ReactionAceCost;
    }

    public bool HasEnoughMoneyToDouble(int rate)
    {
        // Needs twice the bet times rate: Bet 100 at rate 2 requires 400 coins.
        return CurrentMoney >= Bet * rate * 2;
    }

    public string CurrentMoneyShortRepresentation()
    {
        return ShortRepresentation(CurrentMoney);
    }

	public string CurrentAceShortRepresentation()
	{
		return ShortRepresentation(CurrentAce);
	}

    public static string ShortRepresentation(int count)
    {
        // Examples: 1234 gives 1.2k, 56789 gives 56k and 2500000 gives 2.5M; digits are truncated,
        // not rounded.
        if (count < Math.Pow(10, 3))
        {
            return "" + count;
        }
        var suffix = "";
        double m;
        if (count >= Math.Pow(10, 9))
        {
            m = 1.0 * count / Math.Pow(10, 9);
            suffix = "B";
        }
        else if (count >= Math.Pow(10, 6))
        {
            m = 1.0 * count / Math.Pow(10, 6);
            suffix = "M";
        }
        else if (count > Math.Pow(10, 3))
        {
            m = 1.0 * count / Math.Pow(10, 3);
            suffix = "k";
        }
        else 
        {
            // Reached only for exactly 1000, because the k branch uses a strict comparison.
            return "" + count;
        }
        if (m < 10)
        {
            var i = (int)(m * 10);
            return "" + (i / 10) + "." + (i % 10) + suffix;
        }
        return "" + (int)m + suffix;
    }
}
