/*
 * Declares six Prism aggregator event types. Each one fixes a single payload type (MessageModel,
 * string, ProgressModel, bool, ImageData or OrderPositionModel) and adds no members.
 */
using Microsoft.Practices.Prism.Events;
using dorteTro.Infrastructure.Contracts.Models;

namespace dorteTro.Infrastructure.Contracts.Events
{
    public class MessageForCustomerEvent : CompositePresentationEvent<MessageModel> { }

    public class SaveImagesOfflineEvent : CompositePresentationEvent<string> {}

    public class ProgressBarEvent : CompositePresentationEvent<ProgressModel> { }

    public class ChangeCursorToBusyEvent : CompositePresentationEvent<bool> { }

    public class ZoomImageEvent : CompositePresentationEvent<ImageData> { }

    public class EditImagesEvent : CompositePresentationEvent<OrderPositionModel> { }

}
