/// <summary>
/// Passes a shot's damage to the player, naming this object as the damage source.
/// </summary>
public class BBShootable : Shootable {
    public override void Trigger(EventData eventData) {
        var data = eventData as ShotPerformedData;
        PlayerInteractions.Instance.ReceiveDamage(data.Damage, gameObject);
    }
}
