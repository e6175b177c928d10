// Blank placeholder for the StencilShadowVolume effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
