namespace Translation
{
    /// <summary>
    /// Anything that must refresh itself when the language changes.
    /// </summary>
    public interface ITranslatable
    {
        void Translate();
    }
}
