namespace controller.popup
{
	/// <summary>
	/// Why ClubProxy.requirementControl refused: resources, team level or stadium level.
	/// </summary>
	public enum NotEnoughResourceType
	{
		Resource,
		ClubLevel,
		Facility
	}
}
