/*
 * Lineup is 0 for every starting slot; substitutes run 12 to 15 and reserves 16 to 25, all
 * numbered explicitly.
 */
using System;

[Serializable]
public enum SquadRole
{
    Lineup = 0,
    Substitute1 = 12,
    Substitute2 = 13,
    Substitute3 = 14,
    Substitute4 = 15,
    Reserve1 = 16,
    Reserve2 = 17,
    Reserve3 = 18,
    Reserve4 = 19,
    Reserve5 = 20,
    Reserve6 = 21,
    Reserve7 = 22,
    Reserve8 = 23,
    Reserve9 = 24,
    Reserve10 = 25,
}
