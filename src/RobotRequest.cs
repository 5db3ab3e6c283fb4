/// <summary>
/// What the chat robot is sent. The nested objects start filled, so one object initializer
/// sets perception.inputText.text and userInfo.
/// </summary>
public class RobotRequest
{
    public Perception perception = new Perception();
    public RobotUser userInfo = new RobotUser();

    public class Perception
    {
        public InputText inputText = new InputText();
    }

    public class InputText
    {
        public string text;
    }

    public class RobotUser
    {
        public string apiKey;
        public string userId;
    }
}
