using System;

/// <summary>
/// 发送者指定路径上的方法信息
/// </summary>
class PublishedEventInfo
{
    /// <summary>
    /// 发送者的类型
    /// </summary>
    Type _senderType;

    /// <summary>
    /// 接收者的类型
    /// </summary>
    Type _receiverType;

    /// <summary>
    /// 参数类型集合
    /// </summary>
    Type[] _argsTypes;

    /// <summary>
    /// 构造函数
    /// </summary>
    public PublishedEventInfo(Type senderType, Type receiverType, Type[] argsTypes)
    {
        // The constructor order of parameters is sender, receiver, args, while fields are assigned
        // in a different order.
        _receiverType = receiverType;
        _argsTypes = argsTypes;
        _senderType = senderType;
    }

    /// <summary>
    /// 返回接收者的类型
    /// </summary>
    public Type HandlerType { get { return _receiverType; } }

    /// <summary>
    /// 返回方法的所有参数的类型
    /// </summary>
    public Type[] ArgumentTypes { get { return _argsTypes; } }

    /// <summary>
    /// 返回发送者的类型
    /// </summary>
    public Type SourceType { get { return _senderType; } }
}
