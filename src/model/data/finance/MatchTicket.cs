/*
 * Plain pair of ticket prices; unlike the other data classes it is not marked Serializable.
 */
namespace model.data.finance {
	public class MatchTicket
	{
		public int price;
		public int season_price;
	}
}
