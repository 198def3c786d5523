/*
 * Maps an XML operation element. Both order_state and state are read into the OrderState enum, and
 * the date is kept as raw text.
 */
using Clients.Method.Enums;
using System.Xml.Serialization;

namespace Clients.Method.Models;

/// <summary>
/// XmlSerializer matches these element names exactly. A missing element leaves its default, and
/// enum text it does not recognise makes deserialization fail.
/// </summary>
[XmlRoot("operation")]
public class Operation
{
    /// <summary>
    /// Идентификатор заказа в платёжной системе.
    /// </summary>
    [XmlElement("order_id")]
    public int OrderId { get; set; }

    /// <summary>
    /// Состояние ордера.
    /// </summary>
    [XmlElement("order_state")]
    public OrderState OrderState { get; set; }

    /// <summary>
    /// Идентификатор операции.
    /// </summary>
    [XmlElement("id")]
    public int Id { get; set; }

    /// <summary>
    /// Дата операции.
    /// </summary>
    [XmlElement("date")]
    public string? Date { get; set; }

    /// <summary>
    /// Состояние ордера.
    /// </summary>
    [XmlElement("state")]
    public OrderState State { get; set; }
}
