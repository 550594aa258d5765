/*
 * Package record deriving from DbRecord<Package>, with fields bound by name. Discount is typed
 * object, so any JSON shape is accepted.
 */
using Newtonsoft.Json;
namespace TordeLix
{
    [System.Serializable]
    public class Package : DbRecord<Package>
    {
        public int Id;
        public string Title;
        public string ThumbImage;
        public string Description;
        public int Cash;
        public int Price;
        public object Discount;
        public int Flag;
        public bool CanBuy;
        
        public string JoinCode;
        public string LeaveCode;
        public string ShortCode;
        public string SKU;
    }
}
