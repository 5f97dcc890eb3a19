/*
 * Declares callbacks to create a scenario, change one by label, or remove any number of scenarios
 * by label.
 */
namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    public delegate void CreateScenarioHandler();
    public delegate void ChangeScenarioHandler(string label);
    public delegate void RemoveScenarioHandler(params string[] labels);
}
