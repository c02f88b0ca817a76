// Stand-in for SpriteManager 2's PackedSprite: a SpriteRoot, draws nothing.
public class PackedSprite : SpriteRoot { }
