/// <summary>
/// The particle that flies from a deleted piece to the skill gauge.
/// </summary>
public class SkillGaugeParticle : FlyToEffectBase
{
}
