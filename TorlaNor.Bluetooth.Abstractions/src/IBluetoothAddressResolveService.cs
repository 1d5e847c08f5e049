using Plugin.BLE.Abstractions.Contracts;

namespace TorlaNor.Bluetooth.Abstractions
{
	/// <summary>
	/// Сервис, используемый для преоразования адреса устройства к реальному Bluetooth-адресу устройства
	/// </summary>
	public interface IBluetoothAddressResolveService
	{
		/// <summary>
		/// Получить Bluetooth-адрес устройства
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <returns>Bluetooth-адрес</returns>
		string GetAddress(IDevice device);
	}
}
