/*
 * Command carrying whether the left hand (true) is now selected.
 */
using CYDAVIK.Core.Synapse.V1;

public class SwapHandSC : SynapseCommand
{
    public bool isLefthanded;
    public SwapHandSC(bool isLeft)
    {
        isLefthanded = isLeft;
    }
}
