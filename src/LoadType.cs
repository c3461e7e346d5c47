// How MgrLevel loads a scene: straight, or fading out first (FadeAsync also fades the new scene
// in; after FadeInAsync the scene calls FadeScene.FadeIn itself).
public enum LoadType
{
	StreamAsync,
	LoadingCacheStreamFadeAsync,
	LoadingCacheStreamFadeInAsync
}
