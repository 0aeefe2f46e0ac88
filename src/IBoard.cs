/// <summary>
/// Internal interface for an object that holds one text value to set and read.
/// </summary>
interface IBoard
{
    void SetText(string str);
    string GetText();
}
