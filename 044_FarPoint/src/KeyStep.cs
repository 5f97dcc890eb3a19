/// <summary>
/// Eight consecutive step values, numbered zero through seven.
/// </summary>
internal enum KeyStep
{
    Step1 = 0,
    Step2 = 1,
    Step3 = 2,
    Step4 = 3,
    Step5 = 4,
    Step6 = 5,
    Step7 = 6,
    Step8 = 7,
}
