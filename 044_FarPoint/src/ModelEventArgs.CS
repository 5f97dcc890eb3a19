using System;

internal class ModelEventArgs : EventArgs
{
	public ResizeMode Payload;

	public ModelEventArgs(ResizeMode payload) : base()
	{
		Payload = payload;
	}
}
