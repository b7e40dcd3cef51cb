namespace Game.Data
{
	/// <summary>
	/// The tutorials (Resources text Data/Tutorial/Tutorial: an array of TutorialData), by id.
	/// </summary>
	public class TutorialDataSet : DataSet<TUTORIAL_ID, TutorialData>
	{
		protected override TUTORIAL_ID GetKey(TutorialData row)
		{
			return row.id;
		}

		/// <summary>
		/// A tutorial the file lacks has no steps, which closes the guide.
		/// </summary>
		public TutorialData GetTutorial(TUTORIAL_ID id)
		{
			return GetData(id);
		}
	}
}
