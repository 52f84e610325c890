using System;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Interface to control Feedback Form user control.
    /// </summary>
    public interface IFeedbackForm
    {
        /// <summary>
        /// Retrieves result of topic rating dialog. If user hits the
        /// help button the result will be true, if not it will be false.
        /// </summary>
        /// <returns>
        /// A boolean designating whether or not the user hit the help button
        /// on the pop-up window. If yes, the result is true, if not it is false.
        /// </returns>
        bool Result();
    }

    /// <summary>
    /// Controls interface for metrics events.
    /// </summary>
    public interface IMetricsEventService
    {
        /// <summary>
        /// Indicates whether the metrics event service is enabled.
        /// </summary>
        bool EnableService { get; set; }

        /// <summary>
        /// Gets the applicationId of the calling service.
        /// </summary>
        /// <remarks>
        /// This value is currently contained
        /// in the sessionId, but this is provided here for
        /// developer convenience.
        /// </remarks>
        int ApplicationId { get; }

        /// <summary>
        /// Gets/sets an Action (command pattern) to execute a specified delegate on an "update event details" command.
        /// </summary>
        /// <remarks>
        /// The default behavior of this service is to perform generic
        /// event generation, without any form of customization or transformation. However,
        /// it is sometimes the case that a consumer of this service wants to customize the
        /// details of any particular event at the point the event is being performed. This
        /// delegate handler is provided to allow for that customization.
        /// 
        /// This delegate is optional, and if it is not set the service will perform it's
        /// default behavior 
        /// </remarks>
        Action<MetricsEventContext> DefaultEventDetailsHandler { get; set; }

        /// <summary>
        /// Sends (performs) a metrics event.
        /// </summary>
        /// <param name="metricsEvent">
        /// The event context used to describe the event being
        /// performed by this service.
        /// </param>
        void SendMetricsEvent(MetricsEventContext metricsEvent);
    }
}
