/// <summary>
/// Holds only a vehicle-type enum with the single value BUS.
/// </summary>
public class Trucks {

    public enum TruckTypes {
        BUS
    }
}
