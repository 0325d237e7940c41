/*
 * Wraps a single array of tournament prize bundles in a class instance.
 */
using UnityEngine;

public class PrizeBundlesRefContainer
{
    public ATAdmin.AddTournament_PrizeBundle[] prizeBundles;
}
