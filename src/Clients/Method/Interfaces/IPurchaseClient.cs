using RestSharp;

namespace Clients.Method.Interfaces;

public interface IPurchaseClient
{
    RestResponse Purchase(int registerid);

    RestResponse<Models.Order?> Register(int amount, string description);

    RestResponse<Models.Order?> GetOrder(int registerid);

    /// <summary>
    /// Отмена оплаты
    /// </summary>
    /// <param name="registerId">номер операции</param>
    /// <param name="amount">Сумма в копейках для частичной отмены заказа</param>
    RestResponse<Models.Operation?> Reverse(int registerId, int amount);
}
