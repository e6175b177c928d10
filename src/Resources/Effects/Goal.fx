// Blank placeholder for the Goal effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
