/*
 * Explicit values 0 to 10 keep each facility's number fixed even if the members are reordered.
 */
using System;

[Serializable]
public enum FacilityType
{
    None = 0,
    Stadium = 1,
    Field = 2,
    Broadcasting = 3,
    TrainingCentre = 4,
    ClubUtilities = 5,
    HealthCare = 6,
    Therapy = 7,
    Youth = 8,
    ParkingLot = 9,
    AdministrationOffice = 10
}
