/*
 * Declares the Prism event types that modules exchange through the event aggregator for menus,
 * products, cart items, images and orders. Each class fixes only its payload type. Subscribers and
 * publishers get each event from the aggregator by its type, so classes that share a payload still
 * stay separate channels.
 */
using Microsoft.Practices.Prism.Events;
using dorteTro.Infrastructure.Contracts.Models;
using System.Collections.Generic;

namespace dorteTro.Infrastructure.Contracts.Events
{
    public class ActionEvent : CompositePresentationEvent<string> { }
    public class TopMenuSelected : CompositePresentationEvent<ProductMenuModel> {}
    public class MainMenuSelected : CompositePresentationEvent<ProductMenuModel> { }
    public class MainMenuAutomaticSelected : CompositePresentationEvent<ProductMenuModel> { }
    public class ProductSelected : CompositePresentationEvent<ProductModel> { }
    public class ReturnFromEditSelected : CompositePresentationEvent<OrderPositionModel> { }
    public class BindProductEvent : CompositePresentationEvent<ProductModel> { }
    public class Add2CartEvent : CompositePresentationEvent<ProductModel> { }
    /// <summary>
    /// This has the same payload as the next event but is a separate type, so Prism keeps a
    /// separate subscriber list and publishing one never reaches handlers of the other.
    /// </summary>
    public class RemoveFromCartEvent : CompositePresentationEvent<OrderPositionModel> { }
    public class RemoveFromCartExternalEvent : CompositePresentationEvent<OrderPositionModel> { }
    public class AddImage2CartEvent : CompositePresentationEvent<OrderImageContainer> { }
    public class AddMultipleImages2CartEvent : CompositePresentationEvent<OrderImageContainer> { }
    public class RemoveImagefromCartEvent : CompositePresentationEvent<ProductImage> { }
    public class PositionUpdatedEvent : CompositePresentationEvent<OrderPositionModel> { }
    public class OrderUpdatedEvent : CompositePresentationEvent<OrderHeaderModel> { }
    public class ShowCartEvent : CompositePresentationEvent<string> { }
    public class PositionDetailEvent : CompositePresentationEvent<OrderPositionModel> { }
    public class FinalOrderEvent : CompositePresentationEvent<OrderHeaderModel> { }
    /// <summary>
    /// The payload is an untyped List&lt;object&gt;, so publishers and subscribers must agree on
    /// the order and types of its items; a mismatch only shows up as a failed cast at run time.
    /// </summary>
    public class SendImagesandXMLEvent : CompositePresentationEvent<List<object>> { }
    public class RecalcOrderEvent : CompositePresentationEvent<OrderHeaderModel> { }
    public class OrderUploadedEvent : CompositePresentationEvent<OrderHeaderModel> { }
    public class RequestOrderHeaderEvent : CompositePresentationEvent<string> { }
    public class RespondOrderHeaderEvent : CompositePresentationEvent<OrderHeaderModel> { }
}
