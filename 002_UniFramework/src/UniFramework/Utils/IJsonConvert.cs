/*
 * Two-way conversion between a string and an object of type T.
 */
namespace UniFramework.Utils
{
    public interface IJsonConvert
    {
        public T ToObject<T>(string content);

        public string ToString<T>(T t);
    }
}
