namespace BrameFen.Networks.NetworkItems
{
    /// <summary>
    /// Часть сетевого элемента
    /// </summary>
    public enum NetworkItemPart
    {
        /// <summary>
        /// Основная часть
        /// </summary>
        MainPath,
        /// <summary>
        /// Подключение трубы
        /// </summary>
        ConnectionPipe,
        /// <summary>
        /// Подключение начинается у колодца
        /// </summary>
        ConnectionShaftStart,
    }
}
