// Blank placeholder for the ChromeBall effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
