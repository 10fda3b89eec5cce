// Stands in for the Standard Assets fisheye image effect (no picture).
public class Fisheye : PostEffectsBase
{
}
