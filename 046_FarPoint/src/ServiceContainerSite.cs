using System;
using System.ComponentModel;
using System.ComponentModel.Design;

/// <summary>
/// Gives a component a design-mode site with no component or container. Every service request is
/// forwarded to the wrapped service container.
/// </summary>
class ServiceContainerSite : ISite, IServiceProvider
{
    private ServiceContainer _serviceContainer;
    private string _name;
    public ServiceContainerSite(ServiceContainer serviceContainer)
    {
        this._serviceContainer = serviceContainer;
    }
    #region ISite Members

    public System.ComponentModel.IComponent Component
    {
        get { return null; }
    }

    public System.ComponentModel.IContainer Container
    {
        get { return null; }
    }

    public bool DesignMode
    {
        // Always reports design mode to the sited object.
        get { return true; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    #endregion

    #region IServiceProvider Members

    public object GetService(Type serviceType)
    {
        return _serviceContainer.GetService(serviceType);
    }
    #endregion
}
