/// <summary>
/// Holds two public integer counts, report and ft.
/// </summary>
public class DocumentListNum
{
    public int report;   
    public int ft;
}
