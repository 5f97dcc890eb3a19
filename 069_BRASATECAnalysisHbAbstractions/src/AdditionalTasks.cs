namespace BRASATEC.Analysis.Hb.Abstractions
{
    using global::Prism.Events;
    #region Events

    #region PreEstimationTasksEvent
    /// <summary>
    /// Raised once before any estimation work starts; carries no payload, so subscribers read state
    /// from the objects handed to IAdditionalTasks.Initialize.
    /// </summary>
    public class PreEstimationTasksEvent : PubSubEvent
    {
        public PreEstimationTasksEvent() : base()
        {
        }
    }

    #endregion

    #region PreIterationLoopTasksEvent
    /// <summary>
    /// Raised before the iteration loop begins, after estimation setup.
    /// </summary>
    public class PreIterationLoopTasksEvent : PubSubEvent
    {
        public PreIterationLoopTasksEvent() : base()
        {
        }
    }

    #endregion

    #region PreIterationTasksEvent
    /// <summary>
    /// Raised at the start of each iteration; handlers may run concurrently with other work, so
    /// shared state must be thread safe.
    /// </summary>
    public class PreIterationTasksEvent : PubSubEvent
    {
        public PreIterationTasksEvent() : base()
        {
        }
    }

    #endregion

    #region PostIterationTasksEvent
    /// <summary>
    /// Raised at the end of each iteration, after the parameter draws for that iteration.
    /// </summary>
    public class PostIterationTasksEvent : PubSubEvent
    {
        public PostIterationTasksEvent() : base()
        {
        }
    }

    #endregion

    #region PostIterationLoopTasksEvent
    /// <summary>
    /// Raised once after the iteration loop ends.
    /// </summary>
    public class PostIterationLoopTasksEvent : PubSubEvent
    {
        public PostIterationLoopTasksEvent() : base()
        {
        }
    }

    #endregion

    #region PostEstimationTasksEvent
    /// <summary>
    /// Raised once when estimation has finished.
    /// </summary>
    public class PostEstimationTasksEvent : PubSubEvent
    {
        public PostEstimationTasksEvent() : base()
        {
        }
    }

    #endregion

    #endregion

    #region IAdditionalTasks
    /// <summary>
    /// Plug-in point for extra work; implementations subscribe to the lifecycle events above
    /// through the aggregator passed to Initialize.
    /// </summary>
    public interface IAdditionalTasks
    {
        /// <summary>
        /// Allow for additional tasks to be accomplished through the lifetime of the estimation.  May be called from asynchronous tasks, so shared resources utilized
        /// need to thread safe.
        /// </summary>
        /// <param name="aggregator">Event aggregator for hooking into the iteration lifetime</param>
        /// <param name="designinfo">Information regarding the data design</param>
        /// <param name="settings">Settings</param>
        /// <param name="beta">Individual estimation</param>
        /// <param name="alpha">Population estimation</param>
        /// <param name="lambda">Covariance matrix</param>
        /// <param name="currentbetas">Current updated betas</param>
        void Initialize(IEventAggregator aggregator, IDesignInfo designinfo, IHbSettings settings, IIndividualEstimation beta, IPopulationEstimation alpha, ICovarianceMatrix lambda, ICurrentBetas currentbetas);
    }
    #endregion
}
