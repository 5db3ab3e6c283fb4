/// <summary>
/// One organ's score in a Yi report; score is a percent, negative for a deficiency.
/// </summary>
public class BaZiScore
{
    public string qiGuan;    //器官
    public int score;
    public string exception; //异常说明, empty when normal
}
