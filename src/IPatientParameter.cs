namespace BrimeDex.APIShared
{
    /// <summary>
    /// A patient measurement that MeasuredAmount.ApplyPatientParameter can scale a dose by, such as
    /// PatientWeight or PatientBodySurfaceArea.
    /// </summary>
    public interface IPatientParameter
    {
    }
}
