namespace TordeLix
{
    /// <summary>
    /// The mobile operator of a phone number ("mci", "mtn", ...).
    /// </summary>
    public class DetectOperatorModel
    {
        public string Phone;
        public string Operator;
    }
}
