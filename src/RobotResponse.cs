using System.Collections.Generic;

/// <summary>
/// The chat robot's reply: an answer when intent.code is above 10000, its text in
/// results[0].values.text.
/// </summary>
public class RobotResponse
{
    public Intent intent;
    public List<Result> results;

    public class Intent
    {
        public int code;
    }

    public class Result
    {
        public Values values;
    }

    public class Values
    {
        public string text;
    }
}
