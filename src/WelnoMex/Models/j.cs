namespace WelnoMex.Models
{
    /// <summary>
    /// JSON answer of a grid: the rows under "data".
    /// </summary>
    public class j<T>
    {
        public j(T data)
        {
            this.data = data;
        }

        public T data { get; set; }
    }
}
