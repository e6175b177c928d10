// Blank placeholder for the ChromeKnob effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
