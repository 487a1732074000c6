/*
 * Holds one room block stay's party sizes, dates, rate plan and promo code, all kept as strings.
 */
namespace braviRel
{
    public class RoomBlockStayInformation
    {
        public string Adults { get; set; }
        public string Children { get; set; }
        public string ArriveDate { get; set; }
        public string DepartDate { get; set; }
        public string RatePlanID { get; set; }
        public string PromoCode { get; set; }
    }
}
