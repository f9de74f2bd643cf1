/*
 * Holds an apples bonus count and two times stored as strings.
 */
namespace BonusGame.Classes
{
    public class DataClass
    {
        public int ApplesBonus;
        public string LastGameTime = "01/01/0001 00:00:00 AM";
        public string LastApplesVideo = "01/01/0001 00:00:00 AM";
    }
}
