namespace Beans.Interface
{
    /// <summary>
    /// Identificativi di tipo utente nelle varie datasource
    /// </summary>
    public interface IIdUser
    {
        string IdEsa { get; set; }
        string IdStr { get; set; }
    }
}
