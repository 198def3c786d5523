/*
 * Holds an order as the gateway returns it in XML. The System.Xml.Serialization attributes map the
 * lower-case order root and its id, state and amount elements onto the properties; other elements
 * in a reply are ignored.
 */
using Clients.Method.Enums;
using System.Xml.Serialization;

namespace Clients.Method.Models;

[XmlRoot("order")]
public class Order
{
    /// <summary>
    /// Идентификатор заказа в платёжной системе.
    /// </summary>
    [XmlElement("id")]
    public int Id { get; set; }

    /// <summary>
    /// Состояние ордера.
    /// </summary>
    [XmlElement("state")]
    public OrderState State { get; set; }

    /// <summary>
    /// Сумма заказа в копейках.
    /// </summary>
    [XmlElement("amount")]
    public int Amount { get; set; }
}
