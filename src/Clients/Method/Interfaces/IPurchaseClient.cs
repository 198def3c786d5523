/*
 * Declares PurchaseClient's four gateway calls. Each reports failure inside the returned RestSharp
 * response rather than by throwing, and Purchase returns no typed body. Every registerId is the Id
 * of an Order that Register returned.
 */
using RestSharp;

namespace Clients.Method.Interfaces;

public interface IPurchaseClient
{
    RestResponse Purchase(int registerId);

    RestResponse<Models.Order?> Register(int amount, string description);

    RestResponse<Models.Order?> GetOrder(int registerId);

    /// <summary>
    /// Отмена оплаты
    /// </summary>
    /// <param name="registerId">номер операции</param>
    /// <param name="amount">Сумма в копейках для частичной отмены заказа</param>
    RestResponse<Models.Operation?> Reverse(int registerId, int amount);
}
