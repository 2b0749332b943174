/*
 * Defines a NonDrawable subtype whose constructor only stores the given id.
 */
using ParacadWorkshop.V1_16;

namespace _draviTix.Models.NAS.Models.Core {
	public class NAS_NonDrawable_Default : NonDrawable {
		public NAS_NonDrawable_Default(string id) {
			Id = id;
		}
	}
}
