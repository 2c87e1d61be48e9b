# Stand-in of Sophia's brain, the Python voice assistant that the launcher starts: it only does what the launcher
# expects of it through the files in storedDatas, and runs until "1" is written to storedDatas/exit.txt.
import os
import time

data = os.path.join(os.path.dirname(os.path.abspath(__file__)), "storedDatas")
exit_file = os.path.join(data, "exit.txt")
running_file = os.path.join(data, "isRunning.txt")


def asked_to_exit():
    if not os.path.exists(exit_file):
        return False
    with open(exit_file) as f:
        return f.read().strip() == "1"


if os.path.exists(exit_file):
    os.remove(exit_file)
open(os.path.join(data, "requestDownlanded.txt"), "w").close()  # there are no requirements to download here
open(running_file, "w").close()
while not asked_to_exit():
    time.sleep(0.2)
os.remove(running_file)
os.remove(exit_file)
