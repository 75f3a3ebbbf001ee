namespace Elvetia.Sylenor.Contract
{
    /// <summary>
    /// Gestore web passato al PDS al login (IPds.Login)
    /// </summary>
    public interface IMilleWebManager
    {
    }
}
