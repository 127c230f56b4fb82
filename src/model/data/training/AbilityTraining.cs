/*
 * Ability training adds no fields; everything comes from BaseTraining.
 */
using System;
namespace model.data.training{
	[Serializable]
	public class AbilityTraining : BaseTraining {

	}

}
