namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Constants of the document model.
	/// </summary>
	public static class DocumentConst
	{
		/// <summary>Format of the preview image.</summary>
		public enum PreviewFormat
		{
			NONE,
			BMP,
			Jpeg,
			EMF
		}

		/// <summary>Types of paper areas.</summary>
		public enum AreaTypeEnum
		{
			Drawing,
			Text,
			Service,
			CheckBox,
			MagicBox,
			Local
		}

		/// <summary>A service name given by the pen's terminal at run time, and its activity.</summary>
		public struct Service
		{
			public string m_anotoService;
			public RuleConst.ActivityEnum m_calbeliaActivity;

			public Service(string anotoService, RuleConst.ActivityEnum calbeliaActivity)
			{
				m_anotoService = anotoService;
				m_calbeliaActivity = calbeliaActivity;
			}
		}

		/// <summary>The services known to the document model, one per form.</summary>
		public static readonly Service[] Services =
		{
			new Service("email", RuleConst.ActivityEnum.EMAIL),
			new Service("todo", RuleConst.ActivityEnum.TASK),
			new Service("calendar", RuleConst.ActivityEnum.CALENDAR)
		};
	}
}
