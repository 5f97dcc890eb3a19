using System;

namespace FarPoint.Win.EventBroker
{
    /// <summary>
    /// 发行者/订阅者 特性
    /// </summary>
    public abstract class PublisherSubscriberAttribue : Attribute
    {
        string _address;

        /// <summary>
        /// 消息地址
        /// </summary>
        /// <param name="Address"></param>
        public PublisherSubscriberAttribue(string Address)
        {
            _address = Address;
        }

        /// <summary>
        /// 消息地址
        /// </summary>
        public string Address { get { return _address; } }
    }

    /// <summary>
    /// 发行者特性，组成发布者的消息必须有该特性，否则该消息无法发布。[附在事件上]
    /// </summary>
    [AttributeUsage(AttributeTargets.Event, AllowMultiple = true)]
    public sealed class PublisherAttribute : PublisherSubscriberAttribue
    {
        /// <summary>
        /// 发行者特性
        /// </summary>
        /// <param name="Address"></param>
        public PublisherAttribute(string Address) : base(Address) { }
    }

    /// <summary>
    /// 订阅者特性，订阅者的消息必须有该特性，否则该消息无法被订阅。[附在方法上]
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class SubscriberAttribute : PublisherSubscriberAttribue
    {
        /// <summary>
        /// 订阅者特性
        /// </summary>
        /// <param name="Address"></param>
        public SubscriberAttribute(string Address) : base(Address) { }
    }

    /// <summary>
    /// 可以指定消息可循环的传播
    /// </summary>
    public class CircleEventArgs : EventArgs
    {
        bool _isPushed = false;

        public CircleEventArgs()
        {
        }

        /// <summary>
        /// 令消息循环  !!注意 - 只有消息处理器在EventHandlers中的顺序是“在当前触发此消息的处理器之后”，此方法才生效
        /// </summary>
        public void Push()
        {
            _isPushed = true;
        }

        /// <summary>
        /// Called by Pipe.FireEvent before every handler call, so a Push lasts for one call only.
        /// </summary>
        internal void Reset()
        {
            _isPushed = false;
        }

        /// <summary>
        /// 返回消息是否需要循环
        /// </summary>
        public bool IsPushed { get { return _isPushed; } }
    }
}
