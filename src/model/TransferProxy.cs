/*
 * Exposes one Transfer record: init switches the base proxy to single-record mode, and transfer
 * returns dataSingle.
 */
using model.data;

namespace model
{
	public class TransferProxy : BaseProxy<Transfer>
	{
		public TransferProxy() {
		}

		public override string name {
			get {return "transfer";}
		}

		public Transfer transfer {
			get {return dataSingle;}
		}

		public void init() {
			isSingle = true;
		}
	}
}
