/// <summary>
/// Holds settable name, location, club and language strings and an int index.
/// </summary>
public class UserGuestData
{
	public string Name{get;set;}
	public string Nation{get;set;}
	public string Country{get;set;}
	public string City{get;set;}
	public int index{get;set;}
	public string ClubName{get;set;}
	public string Language {get; set;}
}
