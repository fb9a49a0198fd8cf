namespace BrimeDex.APIShared
{
	/// <summary>
	/// An interface which supports the use of PatientAgeRange related methods and properties in objects whose justification for supporting 
	/// this functionality is based on the supported object being the parent of the subobject.
	/// </summary>
	/// <remarks>
	/// Objects which are expected to intersect with patient age ranges should implement this interface. Generally, this means that 
	/// these objects should be a PackageAgeRange object or implement this interface by containing such an object.
	/// </remarks>
	public interface IPatientAgeRangeItem
	{
		/// <summary>
		/// Returns the PatientAgeRange object which defines appropriate ages for this objects patients.
		/// </summary>
		PatientAgeRange AgeRange { get; }
	}
}
