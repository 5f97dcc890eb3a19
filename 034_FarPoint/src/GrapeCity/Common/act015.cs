using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Common
{
    /// <summary>
    /// 指示产品的激活情况。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ActivationState
    {
        /// <summary>
        /// 没有授权信息。
        /// </summary>
        NoLicense,
        /// <summary>
        /// 非法的授权信息，即伪造的授权信息。
        /// </summary>
        InvalidLicense,
        /// <summary>
        /// 产品已激活。
        /// </summary>
        ProductActivated,
        /// <summary>
        /// 产品激活已过期。
        /// </summary>
        ProductExpired,
        /// <summary>
        /// 试用期内已激活。
        /// </summary>
        TrialActivated,
        /// <summary>
        /// 试用期已过。
        /// </summary>
        TrialExpired,
        /// <summary>
        /// A free community licence: the licence helper shows no notice for it.
        /// </summary>
        Community
    }
    /// <summary>
    /// 定义授权数据接口。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ILicenseData<out T> where T : Product, new()
    {
        /// <summary>
        /// 获取授权的产品信息。
        /// </summary>
        T Product { get; }
        /// <summary>
        /// 获取状态信息。
        /// </summary>
        ActivationState State { get; }
        /// <summary>
        /// 获取一个布尔值，该值指示授权是否有效。
        /// </summary>
        bool IsValid { get; }
        /// <summary>
        /// 获取包含授权信息的字符串。
        /// </summary>
        string LicenseText { get; }
        /// <summary>
        /// 获取一个布尔值，该值指示是否为试用。
        /// </summary>
        bool Trial { get; }
        /// <summary>
        /// 获取产品的版本。
        /// </summary>
        string Edition { get; }
        /// <summary>
        /// 获取授权使用的功能。
        /// </summary>
        string Features { get; }
        /// <summary>
        /// 获取允许使用的域。
        /// </summary>
        string Domains { get; }
        /// <summary>
        /// 获取授权码。
        /// </summary>
        string SerialKey { get;}
        /// <summary>
        /// 获取机器名。
        /// </summary>
        string MachineName { get; }
        /// <summary>
        /// 获取一个布尔值，该值指示是否为运行时版本。
        /// </summary>
        bool IsRuntime { get; }
        /// <summary>
        /// 获取基准时间。
        /// </summary>
        DateTime BaseDate { get; }
        /// <summary>
        /// 获取剩余授权天数。
        /// </summary>
        /// <returns>剩余天数。</returns>
        int GetLeftDays();
        /// <summary>
        /// 激活或验证授权。
        /// </summary>
        void VerifyLicense(out ActivationState state, out string licenseText);
    }
}
