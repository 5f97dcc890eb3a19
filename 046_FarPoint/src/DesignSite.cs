/*
 * A bare ISite that always reports design mode and has no component or container; each service
 * lookup goes to the Services container, which must be assigned before GetService is called.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

class DesignSite : ISite
{
	private ServiceContainer _serviceContainer;
	private string _componentName;

	public IComponent Component
	{
		get { return null; }
	}

	public IContainer Container
	{
		get { return null; }
	}

	public bool DesignMode
	{
		get { return true; }
	}

	public string Name
	{
		get { return _componentName; }
		set { _componentName = value; }
	}

	public ServiceContainer Services
	{
		get { return _serviceContainer; }
		set { _serviceContainer = value; }
	}

	public object GetService(Type serviceType)
	{
		return Services.GetService(serviceType);
	}
}
