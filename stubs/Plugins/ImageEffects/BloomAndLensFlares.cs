// Stands in for the Standard Assets bloom and lens flares image effect (no picture).
public class BloomAndLensFlares : PostEffectsBase
{
}
