/// <summary>
/// Premium players may open private rooms.
/// </summary>
public class RoomsService
{
    public static readonly RoomsService Instance = new RoomsService();

    public bool MyPrivateRooms { get; private set; }

    public void SetMyPrivateRooms()
    {
        MyPrivateRooms = true;
    }
}
