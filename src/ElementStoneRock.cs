/*
 * Resistible rock that starts with four charges.
 */
using UnityEngine;
using strange.extensions.pool.api;
public class ElementStoneRock : ElementResistibleAbstract
{
    [Inject((int)ElementType.STONE_ROCK)]
    public override IPool elementPool { get; set; }
    
    public const int MAX_CHARGE = 4;
    
    public ElementStoneRock() : base(ElementType.STONE_ROCK, MAX_CHARGE)
    {}
}
