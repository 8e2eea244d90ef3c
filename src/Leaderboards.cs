/*
 * Provides a Leaderboards singleton whose Init hook does no work.
 */
using UnityEngine;

public class Leaderboards : MonoSingleton<Leaderboards>
{
    public Leaderboards() {}

    override protected void Init()
    {
    }
}
