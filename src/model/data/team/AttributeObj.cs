namespace model.data.team
{
	/// <summary>
	/// One row of the attribute detail list: a translated attribute name and its value.
	/// </summary>
	public class AttributeObj
	{
		public string name;
		public float value;

		public AttributeObj(string name, float value)
		{
			this.name = name;
			this.value = value;
		}
	}
}
