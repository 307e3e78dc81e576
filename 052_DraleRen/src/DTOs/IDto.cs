namespace DraleRen.DTOs
{
    /// <summary>
    /// Marks a data transfer object that the services send or receive as JSON.
    /// </summary>
    public interface IDto
    {
    }
}
