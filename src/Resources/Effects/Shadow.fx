// Blank placeholder for the Shadow effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
