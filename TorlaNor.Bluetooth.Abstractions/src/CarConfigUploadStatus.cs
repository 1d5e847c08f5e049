namespace TorlaNor.Bluetooth.Abstractions
{
	/// <summary>
	/// Статус конфигурации чипа при обработке передачи файла с конфигурацией авто в чип авто
	/// </summary>
	public enum CarConfigUploadStatus
	{
		/// <summary>
		/// Статус неизвестен
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Прошивка выполнена успешно
		/// </summary>
		Ok,

		/// <summary>
		/// Прошивка выполнена с ошибками
		/// </summary>
		Failed,

        /// <summary>
        /// Спросить пользователя либо проигнорировать несовпадение имен файлов
        /// </summary>
        IgnoreConfigNameFromDevice,

        /// <summary>
        /// The upload finished; only reading the config name from the device afterwards failed.
        /// </summary>
        FailedDueToCouldNotGetConfigNameFromDevice,

        // The names the uploader and its callers use for the same outcomes.
        InSync = Ok,
        Success = Ok,
        Successful = Ok,
        NotInSync = Failed
    }
}
