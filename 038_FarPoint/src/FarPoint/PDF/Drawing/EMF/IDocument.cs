namespace FarPoint.PDF.Drawing.EMF
{
	/// <summary>
	/// Provides objects for EMF Playback.
	/// </summary>
	internal interface IDocument
	{
		/// <summary>
		/// Gets object for the specified id.
		/// </summary>
		/// <param name="id">Looked for object's id.</param>
		/// <returns>Looked for object, if not exists, return null.</returns>
		FarPoint.PDF.Drawing.EMF.Records.Record GetObject(int id);
	}
}
