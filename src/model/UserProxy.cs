/*
 * Exposes the one User record: init sets single-record mode, and myUser returns dataSingle.
 */
using SimpleJSON;
using model.data;

namespace model
{
	public class UserProxy : BaseProxy<User>
	{
		public UserProxy() {
		}

		public override string name {
			get {return "user";}
		}

		public User myUser {
			get {return dataSingle;}
		}

		public void init() {
			isSingle = true;
		}
	}
}
